// Stand-in for the MethodDecorator.Fody weaver, written for this project. Every method carrying an attribute
// that implements IMethodDecorator (global namespace) gets: new attribute, Init(this, method, args), OnEntry(),
// then its own body in try/catch (OnException and rethrow), then OnTaskContinuation(task) for Task results and
// OnExit() on the single exit.
using System;
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

public class ModuleWeaver : BaseModuleWeaver
{
    MethodReference getMethodFromHandle;
    MethodReference getTypeFromHandle;
    TypeReference exceptionType;

    public override IEnumerable<string> GetAssembliesForScanning()
    {
        yield return "netstandard";
        yield return "mscorlib";
    }

    public override void Execute()
    {
        getMethodFromHandle = ModuleDefinition.ImportReference(FindTypeDefinition("System.Reflection.MethodBase").Methods
            .First(m => m.Name == "GetMethodFromHandle" && m.Parameters.Count == 2));
        getTypeFromHandle = ModuleDefinition.ImportReference(FindTypeDefinition("System.Type").Methods
            .First(m => m.Name == "GetTypeFromHandle"));
        exceptionType = ModuleDefinition.ImportReference(FindTypeDefinition("System.Exception"));

        foreach (var method in ModuleDefinition.GetTypes().SelectMany(t => t.Methods).Where(m => m.HasBody && !m.IsConstructor))
        {
            // The first attribute declared ends up outermost.
            foreach (var attribute in method.CustomAttributes.Where(a => DecoratorOf(a.AttributeType) != null).Reverse().ToList())
            {
                Weave(method, attribute, DecoratorOf(attribute.AttributeType));
                WriteDebug($"{method.FullName}: woven with {attribute.AttributeType.Name}");
            }
        }
    }

    static TypeDefinition DecoratorOf(TypeReference type)
    {
        for (var t = type.Resolve(); t != null; t = t.BaseType?.Resolve())
        {
            var decorator = t.Interfaces.Select(i => i.InterfaceType.Resolve()).FirstOrDefault(i => i?.FullName == "IMethodDecorator");
            if (decorator != null)
            {
                return decorator;
            }
        }
        return null;
    }

    void Weave(MethodDefinition method, CustomAttribute attribute, TypeDefinition decorator)
    {
        MethodReference Hook(string name) => ModuleDefinition.ImportReference(decorator.Methods.First(m => m.Name == name));

        var body = method.Body;
        body.SimplifyMacros();
        body.InitLocals = true;
        var il = body.GetILProcessor();

        var isVoid = method.ReturnType.MetadataType == MetadataType.Void;
        var returnsTask = method.ReturnType.GetElementType().FullName is "System.Threading.Tasks.Task" or "System.Threading.Tasks.Task`1";
        var decoratorVar = new VariableDefinition(ModuleDefinition.ImportReference(decorator));
        var resultVar = isVoid ? null : new VariableDefinition(method.ReturnType);
        var exceptionVar = new VariableDefinition(exceptionType);
        body.Variables.Add(decoratorVar);
        if (resultVar != null)
        {
            body.Variables.Add(resultVar);
        }
        body.Variables.Add(exceptionVar);

        // Every return becomes a leave to the single exit, keeping the result in a local.
        var exit = Instruction.Create(OpCodes.Ldloc, decoratorVar);
        foreach (var ret in body.Instructions.Where(i => i.OpCode == OpCodes.Ret).ToList())
        {
            if (isVoid)
            {
                ret.OpCode = OpCodes.Leave;
                ret.Operand = exit;
            }
            else
            {
                ret.OpCode = OpCodes.Stloc;
                ret.Operand = resultVar;
                il.InsertAfter(ret, Instruction.Create(OpCodes.Leave, exit));
            }
        }

        var tryStart = body.Instructions.First();
        var catchStart = Instruction.Create(OpCodes.Stloc, exceptionVar);
        foreach (var handler in body.ExceptionHandlers.Where(h => h.HandlerEnd == null))
        {
            handler.HandlerEnd = catchStart;
        }

        // catch (Exception e) { decorator.OnException(e); throw; }
        il.Append(catchStart);
        il.Append(Instruction.Create(OpCodes.Ldloc, decoratorVar));
        il.Append(Instruction.Create(OpCodes.Ldloc, exceptionVar));
        il.Append(Instruction.Create(OpCodes.Callvirt, Hook("OnException")));
        il.Append(Instruction.Create(OpCodes.Rethrow));

        // Exit: OnTaskContinuation(result) for tasks, OnExit(), return the result.
        il.Append(exit);
        if (returnsTask)
        {
            il.Append(Instruction.Create(OpCodes.Ldloc, resultVar));
            il.Append(Instruction.Create(OpCodes.Callvirt, Hook("OnTaskContinuation")));
            il.Append(Instruction.Create(OpCodes.Ldloc, decoratorVar));
        }
        il.Append(Instruction.Create(OpCodes.Callvirt, Hook("OnExit")));
        if (resultVar != null)
        {
            il.Append(Instruction.Create(OpCodes.Ldloc, resultVar));
        }
        il.Append(Instruction.Create(OpCodes.Ret));

        body.ExceptionHandlers.Add(new ExceptionHandler(ExceptionHandlerType.Catch)
        {
            TryStart = tryStart,
            TryEnd = catchStart,
            HandlerStart = catchStart,
            HandlerEnd = exit,
            CatchType = exceptionType,
        });

        // Before the try: decorator = new Attribute(args); decorator.Init(this, method, args); decorator.OnEntry();
        var prologue = new List<Instruction>();
        foreach (var argument in attribute.ConstructorArguments)
        {
            Load(prologue, argument);
        }
        prologue.Add(Instruction.Create(OpCodes.Newobj, attribute.Constructor));
        prologue.Add(Instruction.Create(OpCodes.Stloc, decoratorVar));
        prologue.Add(Instruction.Create(OpCodes.Ldloc, decoratorVar));

        var host = HostOf(method, out var methodToken);
        if (method.IsStatic)
        {
            prologue.Add(Instruction.Create(OpCodes.Ldnull));
        }
        else
        {
            prologue.Add(Instruction.Create(OpCodes.Ldarg, body.ThisParameter));
            if (host.IsValueType)
            {
                prologue.Add(Instruction.Create(OpCodes.Ldobj, host));
                prologue.Add(Instruction.Create(OpCodes.Box, host));
            }
        }
        prologue.Add(Instruction.Create(OpCodes.Ldtoken, methodToken));
        prologue.Add(Instruction.Create(OpCodes.Ldtoken, host));
        prologue.Add(Instruction.Create(OpCodes.Call, getMethodFromHandle));

        prologue.Add(Instruction.Create(OpCodes.Ldc_I4, method.Parameters.Count));
        prologue.Add(Instruction.Create(OpCodes.Newarr, TypeSystem.ObjectReference));
        foreach (var parameter in method.Parameters)
        {
            prologue.Add(Instruction.Create(OpCodes.Dup));
            prologue.Add(Instruction.Create(OpCodes.Ldc_I4, parameter.Index));
            prologue.Add(Instruction.Create(OpCodes.Ldarg, parameter));
            var type = parameter.ParameterType;
            if (type is ByReferenceType byRef)
            {
                type = byRef.ElementType;
                prologue.Add(Instruction.Create(OpCodes.Ldobj, type));
            }
            if (type.IsValueType || type.IsGenericParameter)
            {
                prologue.Add(Instruction.Create(OpCodes.Box, type));
            }
            prologue.Add(Instruction.Create(OpCodes.Stelem_Ref));
        }
        prologue.Add(Instruction.Create(OpCodes.Callvirt, Hook("Init")));
        prologue.Add(Instruction.Create(OpCodes.Ldloc, decoratorVar));
        prologue.Add(Instruction.Create(OpCodes.Callvirt, Hook("OnEntry")));

        foreach (var instruction in prologue)
        {
            il.InsertBefore(tryStart, instruction);
        }

        body.OptimizeMacros();
    }

    /// <summary>
    /// The declaring type as seen from inside the method (instantiated over its own generic parameters) and the
    /// method on it, so GetMethodFromHandle finds the method of the running instantiation.
    /// </summary>
    static TypeReference HostOf(MethodDefinition method, out MethodReference methodToken)
    {
        var type = method.DeclaringType;
        methodToken = method;
        if (!type.HasGenericParameters)
        {
            return type;
        }

        var host = new GenericInstanceType(type);
        foreach (var parameter in type.GenericParameters)
        {
            host.GenericArguments.Add(parameter);
        }
        var reference = new MethodReference(method.Name, method.ReturnType, host)
        {
            HasThis = method.HasThis,
            ExplicitThis = method.ExplicitThis,
            CallingConvention = method.CallingConvention,
        };
        foreach (var parameter in method.GenericParameters)
        {
            reference.GenericParameters.Add(new GenericParameter(parameter.Name, reference));
        }
        foreach (var parameter in method.Parameters)
        {
            reference.Parameters.Add(new ParameterDefinition(parameter.ParameterType));
        }
        methodToken = reference;
        return host;
    }

    /// <summary>
    /// Loads one constructor argument of the attribute as the compiler would: constants, strings, types,
    /// enums (as their underlying value), arrays and boxed object arguments.
    /// </summary>
    void Load(List<Instruction> il, CustomAttributeArgument argument)
    {
        switch (argument.Value)
        {
            case CustomAttributeArgument boxed:
                Load(il, boxed);
                if (boxed.Type.IsValueType)
                {
                    il.Add(Instruction.Create(OpCodes.Box, boxed.Type));
                }
                break;
            case CustomAttributeArgument[] items:
                var element = ((ArrayType)argument.Type).ElementType;
                il.Add(Instruction.Create(OpCodes.Ldc_I4, items.Length));
                il.Add(Instruction.Create(OpCodes.Newarr, element));
                for (var i = 0; i < items.Length; i++)
                {
                    il.Add(Instruction.Create(OpCodes.Dup));
                    il.Add(Instruction.Create(OpCodes.Ldc_I4, i));
                    Load(il, items[i]);
                    il.Add(Instruction.Create(OpCodes.Stelem_Any, element));
                }
                break;
            case null:
                il.Add(Instruction.Create(OpCodes.Ldnull));
                break;
            case string text:
                il.Add(Instruction.Create(OpCodes.Ldstr, text));
                break;
            case TypeReference type:
                il.Add(Instruction.Create(OpCodes.Ldtoken, type));
                il.Add(Instruction.Create(OpCodes.Call, getTypeFromHandle));
                break;
            case long integer:
                il.Add(Instruction.Create(OpCodes.Ldc_I8, integer));
                break;
            case ulong unsigned:
                il.Add(Instruction.Create(OpCodes.Ldc_I8, unchecked((long)unsigned)));
                break;
            case float single:
                il.Add(Instruction.Create(OpCodes.Ldc_R4, single));
                break;
            case double number:
                il.Add(Instruction.Create(OpCodes.Ldc_R8, number));
                break;
            default:
                il.Add(Instruction.Create(OpCodes.Ldc_I4, unchecked((int)Convert.ToInt64(argument.Value))));
                break;
        }
    }
}

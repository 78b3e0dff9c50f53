// Stand-in for the MethodDecorator.Fody weaver, written for this project. It weaves the methods that ObleMexCore marks
// with an attribute implementing IMethodDecorator (global namespace), which are all of one kind: [Auth] without
// constructor arguments on instance methods of non-generic classes that return Task or Task<T> and take their
// parameters by value. Each gets: new attribute(), Init(this, method, args), OnEntry(), then its own body in
// try/catch (OnException and rethrow), then OnTaskContinuation(task) and OnExit() on the single exit. A decorated
// method of any other kind fails the build.
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

public class ModuleWeaver : BaseModuleWeaver
{
    MethodReference getMethodFromHandle;
    TypeReference exceptionType;

    public override IEnumerable<string> GetAssembliesForScanning()
    {
        yield return "netstandard";
        yield return "mscorlib";
    }

    public override void Execute()
    {
        getMethodFromHandle = ModuleDefinition.ImportReference(FindTypeDefinition("System.Reflection.MethodBase").Methods
            .First(m => m.Name == "GetMethodFromHandle" && m.Parameters.Count == 1));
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

        // Unlike the public MethodDecorator.Fody, this stub rejects static methods and methods
        // that do not return a Task. The public weaver also decorates static methods, giving Init
        // a null instance, and methods with other return types, calling OnTaskContinuation only
        // when the result is a Task.
        if (method.IsStatic || method.DeclaringType.IsValueType || method.DeclaringType.HasGenericParameters
            || method.ReturnType.GetElementType().FullName is not ("System.Threading.Tasks.Task" or "System.Threading.Tasks.Task`1")
            || method.Parameters.Any(p => p.ParameterType.IsByReference) || attribute.HasConstructorArguments)
        {
            throw new WeavingException($"{method.FullName}: only instance methods of non-generic classes that return Task or Task<T>, "
                                       + $"take their parameters by value and carry {attribute.AttributeType.Name} without arguments are woven.");
        }

        var body = method.Body;
        body.SimplifyMacros();
        body.InitLocals = true;
        var il = body.GetILProcessor();

        var decoratorVar = new VariableDefinition(ModuleDefinition.ImportReference(decorator));
        var resultVar = new VariableDefinition(method.ReturnType);
        var exceptionVar = new VariableDefinition(exceptionType);
        body.Variables.Add(decoratorVar);
        body.Variables.Add(resultVar);
        body.Variables.Add(exceptionVar);

        // Every return becomes a leave to the single exit, keeping the result in a local.
        var exit = Instruction.Create(OpCodes.Ldloc, decoratorVar);
        foreach (var ret in body.Instructions.Where(i => i.OpCode == OpCodes.Ret).ToList())
        {
            ret.OpCode = OpCodes.Stloc;
            ret.Operand = resultVar;
            il.InsertAfter(ret, Instruction.Create(OpCodes.Leave, exit));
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

        // Exit: OnTaskContinuation(result), OnExit(), return the result.
        il.Append(exit);
        il.Append(Instruction.Create(OpCodes.Ldloc, resultVar));
        il.Append(Instruction.Create(OpCodes.Callvirt, Hook("OnTaskContinuation")));
        il.Append(Instruction.Create(OpCodes.Ldloc, decoratorVar));
        il.Append(Instruction.Create(OpCodes.Callvirt, Hook("OnExit")));
        il.Append(Instruction.Create(OpCodes.Ldloc, resultVar));
        il.Append(Instruction.Create(OpCodes.Ret));

        body.ExceptionHandlers.Add(new ExceptionHandler(ExceptionHandlerType.Catch)
        {
            TryStart = tryStart,
            TryEnd = catchStart,
            HandlerStart = catchStart,
            HandlerEnd = exit,
            CatchType = exceptionType,
        });

        // Before the try: decorator = new Attribute(); decorator.Init(this, method, args); decorator.OnEntry();
        var prologue = new List<Instruction>();
        prologue.Add(Instruction.Create(OpCodes.Newobj, attribute.Constructor));
        prologue.Add(Instruction.Create(OpCodes.Stloc, decoratorVar));
        prologue.Add(Instruction.Create(OpCodes.Ldloc, decoratorVar));
        prologue.Add(Instruction.Create(OpCodes.Ldarg, body.ThisParameter));
        prologue.Add(Instruction.Create(OpCodes.Ldtoken, method));
        prologue.Add(Instruction.Create(OpCodes.Call, getMethodFromHandle));

        prologue.Add(Instruction.Create(OpCodes.Ldc_I4, method.Parameters.Count));
        prologue.Add(Instruction.Create(OpCodes.Newarr, TypeSystem.ObjectReference));
        foreach (var parameter in method.Parameters)
        {
            prologue.Add(Instruction.Create(OpCodes.Dup));
            prologue.Add(Instruction.Create(OpCodes.Ldc_I4, parameter.Index));
            prologue.Add(Instruction.Create(OpCodes.Ldarg, parameter));
            var type = parameter.ParameterType;
            if (type.IsValueType)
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
}

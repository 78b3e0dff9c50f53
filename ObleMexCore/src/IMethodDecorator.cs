/*
 * Decorator hooks: Init receives the instance, method and arguments; callbacks cover entry, exit,
 * exception and task continuation.
 */
using System.Reflection;

#pragma warning disable 1591

public interface IMethodDecorator
{
    void Init(object instance, MethodBase method, object[] args);
    void OnEntry();
    void OnExit();
    void OnException(System.Exception exception);
    void OnTaskContinuation(System.Threading.Tasks.Task task);
}

/*
 * Lets a caller subscribe to ScriptExcuted, which passes a script name and an object parameter.
 */
namespace ObleMex.Core.Presentation.Script.Interface
{
    public delegate void ScriptExecuteEventHandler(object sender, string scriptName, object param);

    public interface IScriptExecutor
    {
        event ScriptExecuteEventHandler ScriptExcuted;
    }
}

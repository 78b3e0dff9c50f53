/*
 * Base for the script executors: ExecuteScript serializes the parameter to JSON and raises
 * ScriptExcuted with the script name, leaving the actual script call to the subscriber. A null
 * parameter is passed on as null.
 */
using Newtonsoft.Json;
using ObleMex.Core.Presentation.Script.Interface;

namespace ObleMex.Core.Presentation.Script
{
    public abstract class ScriptExecutorBase : IScriptExecutor
    {
        public event ScriptExecuteEventHandler ScriptExcuted;

        protected void ExecuteScript(string scriptName, object parameter = null)
        {
            string serializedParameter = parameter != null
                ? JsonConvert.SerializeObject(parameter, new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Include,
                    StringEscapeHandling = StringEscapeHandling.EscapeHtml
                }).Replace("\\", "\\\\")
                : null;

            ScriptExcuted?.Invoke(this, scriptName, serializedParameter);
        }
    }
}

/*
 * Asks the certification page script to close its window.
 */
namespace ObleMex.Core.Presentation.Script
{
    public class CertificationScriptExecutor : ScriptExecutorBase
    {
        public void CloseCertification()
        {
            ExecuteScript("closeKMCISWindow");
        }
    }
}

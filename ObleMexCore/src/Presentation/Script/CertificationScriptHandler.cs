/*
 * Exposed to COM so the certification page can report its outcome; the two strings it passes are
 * wrapped in a CertificationResult and raised as CertificationCompleted.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using ObleMex.Core.Presentation.Model;

namespace ObleMex.Core.Presentation.Script
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class CertificationScriptHandler
    {
        public event EventHandler<CertificationResult> CertificationCompleted;

        public void HandleCertResult(string recCert, string certNum)
        {
            CertificationCompleted?.Invoke(this, new CertificationResult(recCert, certNum));
        }
    }
}

/*
 * Pairs two certification strings, and IsValid is true only when both are non-null and non-empty.
 */
namespace ObleMex.Core.Presentation.Model
{
    public class CertificationResult
    {
        public string RecCert { get; }

        public string CertNum { get; }

        public bool IsValid => !string.IsNullOrEmpty(CertNum) && !string.IsNullOrEmpty(RecCert);

        public CertificationResult(string recCert, string certNum)
        {
            RecCert = recCert;
            CertNum = certNum;
        }
    }
}

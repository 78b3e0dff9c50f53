namespace ObleMex.Core.Domain.Model.TermsOfUse
{
    /// <summary>
    /// Agree or decline one version of an agreement.
    /// </summary>
    public class SignAgreement
    {
        public SignAgreement(int agreementId, string version, bool agree)
        {
            AgreementId = agreementId;
            Version = version;
            Agree = agree;
        }

        public int AgreementId { get; }
        public string Version { get; }
        public bool Agree { get; }
    }
}

namespace ObleMex.Core.Domain.Model.TermsOfUse
{
    /// <summary>
    /// An agreement the user must (or may) accept at login.
    /// </summary>
    public class Agreement
    {
        public int? Id { get; set; }
        public string Version { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Content { get; set; }   // 약관 본문 (HTML)
        public bool IsRequired { get; set; }   // 필수 동의
        public bool? CertificationRequired { get; set; }   // 본인 인증 필요
    }
}

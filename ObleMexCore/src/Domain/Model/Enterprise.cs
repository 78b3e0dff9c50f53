using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Business registration details shown for a company.
    /// </summary>
    public class Enterprise
    {
        public string Name { get; set; }
        public string CeoName { get; set; }                   // 대표
        public EnterpriseType? EnterpriseType { get; set; }        // 법인 구분
        public string BusinessType { get; set; }              // 업태
        public string BusinessCondition { get; set; }         // 종목 (업종)
        public string BusinessNumber { get; set; }            // 사업자번호
        public string KiccTid { get; set; }                   // KICC 가맹점 TID
        public string WebSite { get; set; }                   // 웹사이트 주소
    }
}

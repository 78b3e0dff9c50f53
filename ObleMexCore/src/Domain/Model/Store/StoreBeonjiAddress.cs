using System.Linq;

namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// Lot-number address. The composed forms skip blank parts, so no double spaces appear.
    /// </summary>
    public class StoreBeonjiAddress
    {
        public string Sido { get; set; }   // 시도
        public string Sigungu { get; set; }   // 시군구
        public string EupMyeonDongRi { get; set; }   // 읍면동리
        public string Beonji { get; set; }   // 번지
        public string DetailAddress { get; set; }   // 상세 주소

        public string ShortAddressWithoutDetail => Join(EupMyeonDongRi, Beonji);   // 예: 대치동 100-1
        public string FullAddress => Join(Sido, Sigungu, EupMyeonDongRi, Beonji, DetailAddress);

        private static string Join(params string[] parts) => string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
    }
}

using System.Linq;

namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// Road-name address. The composed form skips blank parts, so no double spaces appear.
    /// </summary>
    public class StoreRoadAddress
    {
        public string Sido { get; set; }   // 시도
        public string Sigungu { get; set; }   // 시군구
        public string RoadName { get; set; }   // 도로명
        public string BuildingNumber { get; set; }   // 건물번호
        public string BuildingName { get; set; }   // 건물명
        public string DetailAddress { get; set; }   // 상세 주소

        public string RoadNameBuildingNo => string.Join(" ", new[] { RoadName, BuildingNumber }.Where(p => !string.IsNullOrWhiteSpace(p)));   // 예: 테헤란로 2
    }
}

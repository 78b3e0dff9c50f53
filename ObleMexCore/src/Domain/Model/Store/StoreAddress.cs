namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// A store or destination address in both lot-number and road-name form.
    /// </summary>
    public class StoreAddress
    {
        public string AddressProvider { get; set; }   // 주소 제공처
        public StoreBeonjiAddress BeonjiAddress { get; set; }   // 지번 주소
        public StoreRoadAddress RoadAddress { get; set; }   // 도로명 주소
        public LatLng LatLng { get; set; }
    }
}

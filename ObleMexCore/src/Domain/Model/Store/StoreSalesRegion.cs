namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// A store's delivery area: a polygon, a radius in kilometres, or both.
    /// </summary>
    public class StoreSalesRegion
    {
        public RegionGeoJsonFeature Polygon { get; set; }   // 배달 영역
        public double? Radius { get; set; }   // 반경 (km)
        public StoreSalesRegionAddresses StoreSalesRegionAddresses { get; set; }   // 배달 가능 동
    }
}

/*
 * The shape of a region: a type text and vertex lists, one list per polygon.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model.Store
{
    public class RegionGeoJsonFeature
    {
        public string Type { get; set; }
        public List<List<LatLng>> Points { get; set; }   // 폴리곤별 꼭짓점
    }
}

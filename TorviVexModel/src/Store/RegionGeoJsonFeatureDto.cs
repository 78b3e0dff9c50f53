using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// RegionGeoJsonFeatureDto (GEOJSON FORMAT SPEC: http://geojson.org/geojson-spec.html#id4)
    /// </summary>
    public class RegionGeoJsonFeatureDto
    {
        /// <summary>
        /// 외곽 세로축 배열
        /// </summary>
        [JsonProperty("points")]
        public List<List<RegionPointDto>> Points { get; set; }
        /// <summary>
        /// 객체 타입 - (Polygon, Point, LineString, MultiPoint, MultiLineString, MultiPolygon, GeometryCollection)
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}

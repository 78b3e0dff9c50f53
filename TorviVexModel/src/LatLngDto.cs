using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 좌표 객체
    /// </summary>
    public class LatLngDto
    {
        /// <summary>
        /// 좌표 latitude
        /// </summary>
        [JsonProperty("latitude")]
        public double? Latitude { get; set; }
        /// <summary>
        /// 좌표 longitude
        /// </summary>
        [JsonProperty("longitude")]
        public double? Longitude { get; set; }
    }
}

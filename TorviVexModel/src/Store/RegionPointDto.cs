using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// RegionPointDto
    /// </summary>
    public class RegionPointDto
    {
        /// <summary>
        /// Latitude 위도
        /// </summary>
        [JsonProperty("lat")]
        public double Lat { get; set; }
        /// <summary>
        /// Longitude 경도
        /// </summary>
        [JsonProperty("lng")]
        public double Lng { get; set; }
    }
}

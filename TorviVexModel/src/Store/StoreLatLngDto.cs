using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// Maps the "lat"/"lng" keys. Both are non-nullable, so a missing key reads as 0.
    /// </summary>
    public class StoreLatLngDto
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

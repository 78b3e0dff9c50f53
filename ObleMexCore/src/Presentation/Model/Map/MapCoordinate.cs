/*
 * Base JSON point with latitude and longitude, inherited by the agent marker and by named order
 * coordinates.
 */
using Newtonsoft.Json;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.Model.Map
{
    public class MapCoordinate
    {
        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }
    }
}

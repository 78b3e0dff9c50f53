/*
 * JSON wrapper whose radius value is kept as a string.
 */
using Newtonsoft.Json;

namespace ObleMex.Core.Presentation.Model.Map
{
    public class SalesRadius
    {
        [JsonProperty("radius")]
        public string Radius { get; set; }
    }
}

/*
 * One pricing bin: a cost for the range between StartPoint and EndPoint, with a type string and a
 * unit distance. Missing numbers read as 0.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    public class StorePricingPolicyBinParamDto
    {
        [JsonProperty("cost")]
        public int Cost { get; set; }

        [JsonProperty("endPoint")]
        public double EndPoint { get; set; }

        [JsonProperty("startPoint")]
        public double StartPoint { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("unitDist")]
        public double UnitDist { get; set; }
    }
}

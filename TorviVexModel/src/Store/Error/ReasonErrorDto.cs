/*
 * Carries one reason string from the "reason" key.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store.Error
{
    public class ReasonErrorDto
    {
        [JsonProperty("reason")]
        public string Reason { get; set; }
    }
}

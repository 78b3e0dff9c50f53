/*
 * Adds the OperatorDto read from the operator key to BaseResponse.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerUpdateOperatorRes : BaseResponse
    {
        [JsonProperty("operator")] public OperatorDto Operator { get; set; }
    }
}

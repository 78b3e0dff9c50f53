/*
 * Returns one operator as an OperatorDto under key operator.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerGetOperatorDetailRes : BaseResponse
    {
        [JsonProperty("operator")] public OperatorDto Operator { get; set; }
    }
}

using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    /// <summary>
    /// Response carrying the operator that was created.
    /// </summary>
    public class ManagerAddOperatorRes : BaseResponse
    {
        [JsonProperty("operator")] public OperatorDto Operator { get; set; }
    }
}

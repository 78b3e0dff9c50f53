/*
 * Reports a single bool? flag, needChangePassword, which may also be null.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerGetInfoRes : BaseResponse
    {
        [JsonProperty("needChangePassword")] public bool? NeedChangePassword { get; set; }
    }
}

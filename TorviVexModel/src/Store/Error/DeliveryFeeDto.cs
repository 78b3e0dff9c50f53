/*
 * A snake-case fee breakdown used in error payloads. Its computed totals are marked JsonIgnore, so
 * they are never written to or read from JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using TorviVex.Model.Store.DeliveryRequest;

namespace TorviVex.Model.Store.Error
{
    public class DeliveryFeeDto
    {
        [JsonProperty("base_fee")]
        public int BaseFee { get; set; }

        [JsonProperty("extra_fees")]
        public List<ExtraFeeDto> ExtraFees { get; set; }

        /// <summary>
        /// Skips null amounts and yields 0 when the list is null or empty. For example, amounts
        /// 500, null and 300 give 800, and with BaseFee 3000, TotalFee is 3800.
        /// </summary>
        [JsonIgnore]
        public int TotalExtraFee => ExtraFees?.Where(f => f.Amount.HasValue).Sum(f => f.Amount.Value) ?? default(int);

        [JsonIgnore]
        public int TotalFee => BaseFee + TotalExtraFee;
    }
}

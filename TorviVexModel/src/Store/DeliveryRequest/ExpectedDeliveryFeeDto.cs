/*
 * The fee the requester expects, made of an int base fee and a list of titled extra fees.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store.DeliveryRequest
{
    public class ExpectedDeliveryFeeDto
    {
        [JsonProperty("baseFee")]
        public int BaseFee { get; set; }

        [JsonProperty("extraFees")]
        public List<ExtraFeeDto> ExtraFees { get; set; }
    }
}

/*
 * Quote data for one delivery: an int base fee, a list of extra fees, a double distance and a
 * coordinate. Missing numbers read as 0, and a missing list reads as null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store.DeliveryRequest
{
    public class DeliveryQuotesDto
    {
        [JsonProperty("baseFee")]
        public int BaseFee { get; set; }

        [JsonProperty("extraFees")]
        public List<ExtraFeeDto> ExtraFees { get; set; }

        [JsonProperty("distance")]
        public double Distance { get; set; }

        [JsonProperty("latlng")]
        public LatLngDto Latlng { get; set; }
    }
}

/*
 * Body of a delivery request: destination, expected fee, contact phone, cargo payment details,
 * pickup timing, order reference, notes and extra info. The expected fee has the same
 * base-plus-extras shape as a quote, so a quote's BaseFee and ExtraFees can be copied straight in.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store.DeliveryRequest
{
    public class DeliveryRequestReq
    {
        [JsonProperty("destAddress")]
        public StoreAddressDto DestAddress { get; set; }

        [JsonProperty("expectedDeliveryFee")]
        public ExpectedDeliveryFeeDto ExpectedDeliveryFee { get; set; }

        [JsonProperty("destPhone")]
        public string DestPhone { get; set; }

        [JsonProperty("cargoPricePayMethod")]
        public string CargoPricePayMethod { get; set; }

        /// <summary>
        /// These nullable ints are written as JSON null when unset, because Newtonsoft includes
        /// null values by default.
        /// </summary>
        [JsonProperty("requestedPickUpIn")]
        public int? RequestedPickUpIn { get; set; }

        [JsonProperty("cargoPrice")]
        public int? CargoPrice { get; set; }

        [JsonProperty("applicantOrderNumber")]
        public string ApplicantOrderNumber { get; set; }

        [JsonProperty("applicantNotes")]
        public string ApplicantNotes { get; set; }

        [JsonProperty("additionalInfo")]
        public AdditionalInfoDto AdditionalInfo { get; set; }
    }
}

/*
 * Newtonsoft.Json response pieces for a monitoring view: partner, user, payment and extra-charge
 * records, each a flat set of optional fields keyed by JsonProperty names.
 */
using System;
using Newtonsoft.Json;

namespace TorviVex.Model.MonitoringService;



public class MonitoringServicePartnerRes
{
    [JsonProperty("id")]
    public long? Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }
}


public class MonitoringServicePaymentRes
{
    /// <summary>
    /// Nullable types let a missing amount or payment time stay null instead of becoming 0 or
    /// DateTime.MinValue, so display code can tell an absent value from zero.
    /// </summary>
    [JsonProperty("amount")]
    public double? Amount { get; set; }

    [JsonProperty("paidAt")]
    public DateTime? PaidAt { get; set; }

    [JsonProperty("payMethod")]
    public string PayMethod { get; set; }
}


public class MonitoringServicePrimeExtraChargeRes
{
    [JsonProperty("amount")]
    public double? Amount { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }
}


public class MonitoringServiceUserRes
{
    [JsonProperty("groupName")]
    public string GroupName { get; set; }

    [JsonProperty("id")]
    public long? Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("username")]
    public string Username { get; set; }
}

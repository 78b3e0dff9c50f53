/*
 * Weather extra charge policy: an optional allowed flag, the partner, and the update time.
 */
using System;

namespace ObleMex.Core.Domain.Model
{
    public class WeatherExtraChargePolicy
    {
        public bool? Allowed { get; set; }
        public Partner Parter { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}

/*
 * Holds a list of daily hour entries under the weeklyStoreHours key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    public class StoreWeeklyHoursDto
    {
        [JsonProperty("weeklyStoreHours")]
        public List<StoreDailyHoursDto> WeeklyStoreHours { get; set; }
    }
}

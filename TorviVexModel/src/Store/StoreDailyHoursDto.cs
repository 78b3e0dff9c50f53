using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// 스토어 운영시간
    /// </summary>
    public class StoreDailyHoursDto
    {
        /// <summary>
        /// 운영시간
        /// </summary>
        [JsonProperty("dailyStoreHours")]
        public List<StoreHoursDto> DailyStoreHours { get; set; }
    }
}

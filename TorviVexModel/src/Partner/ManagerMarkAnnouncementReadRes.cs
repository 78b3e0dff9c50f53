/*
 * Returns the announcement that was marked read, as an AnnouncementDto.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerMarkAnnouncementReadRes : BaseResponse
    {
        [JsonProperty("announcement")] public AnnouncementDto Announcement { get; set; }
    }
}

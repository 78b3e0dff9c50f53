/*
 * Returns the sent announcement as an AnnouncementDto, beside the BaseResponse members.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerSendAnnouncementRes : BaseResponse
    {
        [JsonProperty("announcement")] public AnnouncementDto Announcement { get; set; }
    }
}

/*
 * Returns announcements as a list of AnnouncementDto, added to the members inherited from
 * PaginationResponse.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerFindAnnouncementsRes : PaginationResponse
    {
        [JsonProperty("announcements")] public List<AnnouncementDto> Announcements { get; set; }
    }
}

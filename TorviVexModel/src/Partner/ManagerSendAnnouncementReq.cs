/*
 * An announcement to send: title, message, a sender user, and two bool? switches, advertisement
 * and partnersOnly, either of which may be null.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerSendAnnouncementReq
    {
        [JsonProperty("advertisement")] public bool? Advertisement { get; set; }

        [JsonProperty("message")] public string Message { get; set; }

        [JsonProperty("partnersOnly")] public bool? PartnersOnly { get; set; }

        [JsonProperty("sender")] public RalnolinUserDto Sender { get; set; }

        [JsonProperty("title")] public string Title { get; set; }
    }
}

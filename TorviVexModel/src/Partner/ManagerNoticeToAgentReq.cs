/*
 * Request carrying a notice type string and its content text.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerNoticeToAgentReq
	{
		[JsonProperty("noticeType")]
		public string NoticeType { get; set; }

		[JsonProperty("content")]
		public string Content { get; set; }
	}
}

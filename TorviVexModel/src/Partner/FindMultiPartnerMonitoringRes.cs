/*
 * Response pairing an optional partner id with an enumerable of PartnerInfoDto entries under
 * monitoringPartners.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
	public class FindMultiPartnerMonitoringRes : BaseResponse
	{
		[JsonProperty("partnerId")]
		public long? PartnerId { get; set; }

		[JsonProperty("monitoringPartners")]
		public IEnumerable<PartnerInfoDto> MonitoringPartners { get; set; }
	}
}

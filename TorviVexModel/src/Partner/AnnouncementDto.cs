/*
 * Announcement record with title, message, sender and timestamp; every value-typed member is
 * nullable, so any field the JSON omits stays null.
 */
using System;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class AnnouncementDto
	{
		[JsonProperty("advertisement")]
		public bool? Advertisement { get; set; }

		[JsonProperty("id")]
		public long? Id { get; set; }

		[JsonProperty("message")]
		public string Message { get; set; }

		[JsonProperty("partnersOnly")]
		public bool? PartnersOnly { get; set; }

		[JsonProperty("read")]
		public bool? Read { get; set; }

		[JsonProperty("sender")]
		public RalnolinUserDto Sender { get; set; }

		[JsonProperty("timestamp")]
		public DateTime? Timestamp { get; set; }

		[JsonProperty("title")]
		public string Title { get; set; }
	}
}

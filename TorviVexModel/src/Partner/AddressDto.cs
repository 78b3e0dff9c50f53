/*
 * Data holder that Newtonsoft.Json maps to and from an address object, with each property bound to
 * a camel-case JSON key by its JsonProperty attribute. Every member is a string except the
 * coordinate, which nests a LatLngDto, and any key the JSON omits leaves its property null.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class AddressDto
	{
		[JsonProperty("buildingFirstNo")]
		public string BuildingFirstNo { get; set; }

		[JsonProperty("buildingSecondNo")]
		public string BuildingSecondNo { get; set; }

		[JsonProperty("bunjiFirstNo")]
		public string BunjiFirstNo { get; set; }

		[JsonProperty("bunjiSecondNo")]
		public string BunjiSecondNo { get; set; }

		[JsonProperty("cityDo")]
		public string CityDo { get; set; }

		[JsonProperty("detailAddress")]
		public string DetailAddress { get; set; }

		[JsonProperty("eupMyunDong")]
		public string EupMyunDong { get; set; }

		[JsonProperty("guGun")]
		public string GuGun { get; set; }

		[JsonProperty("latLng")]
		public LatLngDto LatLng { get; set; }

		[JsonProperty("ri")]
		public string Ri { get; set; }

		[JsonProperty("roadName")]
		public string RoadName { get; set; }

		[JsonProperty("zipcode")]
		public string Zipcode { get; set; }
	}
}

/*
 * Describes one store sales region: its id, type, name, status, edit flag, version, audit fields
 * and area. The area is spread over three separate properties, a polygon feature, a nullable
 * radius and address lists, and any of them can be null. Modifiable and the timestamps are not
 * nullable, so a missing key gives false or DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Store
{
    public class StoreSalesRegionDto
    {
        [JsonProperty("regionId")]
        public string RegionId { get; set; }

        [JsonProperty("regionType")]
        public string RegionType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("modifiable")]
        public bool Modifiable { get; set; }

        /// <summary>
        /// Version is a string, so comparing versions compares text: ordinal comparison puts "10"
        /// before "9".
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("managerId")]
        public string ManagerId { get; set; }

        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("updatedAt")]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }

        [JsonProperty("polygon")]
        public RegionGeoJsonFeatureDto Polygon { get; set; }

        [JsonProperty("radius")]
        public double? Radius { get; set; }

        [JsonProperty("storeSalesRegionAddresses")]
        public StoreSalesRegionAddressesDto StoreSalesRegionAddresses { get; set; }
    }
}

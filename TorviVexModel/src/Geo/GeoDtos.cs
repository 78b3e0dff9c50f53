/*
 * Newtonsoft.Json shapes for geographic lookups. An address search response nests its addresses
 * under Data.AddressList, a reverse-geocode response carries one address, and a distance check
 * returns a number and a flag. Each address holds three variants of the same entry type, so code
 * that reads a location must choose which variant to use.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Geo;

public class GeoAddressDto
{
    [JsonProperty("serviceProvider")]
    public string ServiceProvider { get; set; }
    /// <summary>
    /// The admin, legal and road-name forms share GeoAddressEntryDto, and any of them is null when
    /// the payload leaves that key out.
    /// </summary>
    [JsonProperty("adminAddress")]
    public GeoAddressEntryDto AdminAddress { get; set; }
    [JsonProperty("legalAddress")]
    public GeoAddressEntryDto LegalAddress { get; set; }
    [JsonProperty("roadNameAddress")]
    public GeoAddressEntryDto RoadNameAddress { get; set; }
}

public class GeoAddressEntryDto
{
    [JsonProperty("additionalInfo")]
    public string AdditionalInfo { get; set; }
    [JsonProperty("buildingName")]
    public string BuildingName { get; set; }
    [JsonProperty("detail")]
    public string Detail { get; set; }
    /// <summary>
    /// Coordinates arrive as strings rather than numbers, so any distance or map math has to parse
    /// them first.
    /// </summary>
    [JsonProperty("latitude")]
    public string Latitude { get; set; }
    [JsonProperty("longitude")]
    public string Longitude { get; set; }
    [JsonProperty("mainRegionNumber")]
    public string MainRegionNumber { get; set; }
    [JsonProperty("rawAddress")]
    public string RawAddress { get; set; }
    [JsonProperty("region1DepthName")]
    public string Region1DepthName { get; set; }
    [JsonProperty("region2DepthName")]
    public string Region2DepthName { get; set; }
    [JsonProperty("region3DepthName")]
    public string Region3DepthName { get; set; }
    [JsonProperty("region4DepthName")]
    public string Region4DepthName { get; set; }
    [JsonProperty("regionCode")]
    public string RegionCode { get; set; }
    [JsonProperty("subRegionNumber")]
    public string SubRegionNumber { get; set; }
    [JsonProperty("zipCode")]
    public string ZipCode { get; set; }
}

public class GeoAddressList
{
    [JsonProperty("addressList")]
    public List<GeoAddressDto> AddressList { get; set; }
}

public class GeoDistanceWithinRes : BaseResponse
{
    [JsonProperty("distance")]
    public double? Distance { get; set; }

    [JsonProperty("distanceWithin")]
    public bool? DistanceWithin { get; set; }
}

public class GeoReverseGeoCodeRes : BaseResponse
{
    [JsonProperty("address")]
    public GeoAddressDto Address { get; set; }
}

/// <summary>
/// Results are reached through Data.AddressList, and either level can be null when the response
/// omits it.
/// </summary>
public class GeoSearchAddressRes : PaginationResponse
{
    [JsonProperty("data")]
    public GeoAddressList Data { get; set; }
}

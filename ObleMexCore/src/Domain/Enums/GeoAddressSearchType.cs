/*
 * Two address lookup kinds, serialized as "POI_SEARCH" and "REVERSE_GEOCODE".
 */
using System.Runtime.Serialization;

namespace ObleMex.Core.Domain.Enums
{
    public enum GeoAddressSearchType
    {
        [EnumMember(Value = "POI_SEARCH")] PoiSearch,
        [EnumMember(Value = "REVERSE_GEOCODE")] ReverseGeocode,
    }
}

/*
 * Models a geocoded address that can arrive in three forms (admin, legal and road-name), each a
 * GeoAddressEntry, together with the provider and search type. The derived properties pick between
 * the forms in a fixed order: region names and detail prefer the legal form and fall back to the
 * road-name form, while coordinates try legal, then admin, then road-name. The short-address
 * properties build a space-joined string from one entry's region names, its computed RegionNumber
 * and a detail or building name, dropping blank parts.
 */
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Domain.Model
{
    public class GeoAddress
    {
        public string ServiceProvider { get; set; }

        public GeoAddressEntry AdminAddress { get; set; }

        public GeoAddressEntry LegalAddress { get; set; }

        public GeoAddressEntry RoadNameAddress { get; set; }
        public GeoAddressSearchType SearchType { get; set; }

        /// <summary>
        /// Joins region levels 3 and 4, the formatted RegionNumber and Detail of the legal form
        /// with single spaces, skipping null or whitespace parts; e.g. Region3 "A", Region4 null,
        /// RegionNumber "12-3", Detail " " gives "A 12-3". Null only when LegalAddress is null; all
        /// parts blank gives an empty string.
        /// </summary>
        public string ShortJibunAddress
        {
            get
            {
                if (LegalAddress is null) return null;

                var dataSource = new List<string>
                {
                    LegalAddress.Region3DepthName,
                    LegalAddress.Region4DepthName,
                    LegalAddress.RegionNumber,
                    LegalAddress.Detail
                };

                return string.Join(" ", dataSource.Where(i => !string.IsNullOrWhiteSpace(i)));
            }
        }

        /// <summary>
        /// Same scheme over the road-name form, except the last part is BuildingName instead of
        /// Detail.
        /// </summary>
        public string ShortRoadAddressWithoutDetail
        {
            get
            {
                if (RoadNameAddress is null) return null;

                var dataSource = new List<string>
                {
                    RoadNameAddress.Region3DepthName,
                    RoadNameAddress.Region4DepthName,
                    RoadNameAddress.RegionNumber,
                    RoadNameAddress.BuildingName
                };

                return string.Join(" ", dataSource.Where(i => !string.IsNullOrWhiteSpace(i)));
            }
        }

        /// <summary>
        /// Falls back to the road-name value both when LegalAddress is missing and when its field
        /// is null; an empty string does not fall back.
        /// </summary>
        public string Sido => LegalAddress?.Region1DepthName ?? RoadNameAddress?.Region1DepthName;

        public string Gugun => LegalAddress?.Region2DepthName ?? RoadNameAddress?.Region2DepthName;

        public string DetailAddress => LegalAddress?.Detail ?? RoadNameAddress?.Detail;

        /// <summary>
        /// An entry's LatLng is null unless both coordinates are set, so this returns the first
        /// form with a complete point.
        /// </summary>
        public LatLng LatLng => LegalAddress?.LatLng ?? AdminAddress?.LatLng ?? RoadNameAddress?.LatLng;
    }

    /// <summary>
    /// One address form as raw fields; RegionNumber and LatLng are derived from them on each read.
    /// </summary>
    public class GeoAddressEntry
    {
        public GeoAdditionalInfo? AdditionalInfo { get; set; }
        public string BuildingName { get; set; }
        public string Detail { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string MainRegionNumber { get; set; }
        public string SubRegionNumber { get; set; }
        public string RawAddress { get; set; }
        public string Region1DepthName { get; set; }
        public string Region2DepthName { get; set; }
        public string Region3DepthName { get; set; }
        public string Region4DepthName { get; set; }
        public string RegionCode { get; set; }
        public string ZipCode { get; set; }
        /// <summary>
        /// Formats "main-sub" from the parsed numbers, prefixed by the localized AdditionalInfo
        /// text when present; e.g. main "12", sub "3" gives "12-3", while sub "0" or unparsable
        /// gives "12". An unparsable main gives null regardless of sub.
        /// </summary>
        public string RegionNumber
        {
            get
            {
                if (int.TryParse(MainRegionNumber, out var main))
                {
                    // With AdditionalInfo null the call is skipped and the interpolation adds
                    // nothing in front of the number.
                    string additionalInfo = AdditionalInfo?.GetLocalizedDescription();

                    if (int.TryParse(SubRegionNumber, out var sub) && sub != 0)
                    {
                        return $"{additionalInfo}{main}-{sub}";
                    }
                    else
                    {
                        return $"{additionalInfo}{main}";
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Built fresh on each read and null when either coordinate is missing, so callers never
        /// get a half-filled point.
        /// </summary>
        public LatLng LatLng
        {
            get
            {
                if (Latitude.HasValue && Longitude.HasValue)
                {
                    return new LatLng
                    {
                        Latitude = Latitude,
                        Longitude = Longitude
                    };
                }

                return null;
            }
        }
    }
}

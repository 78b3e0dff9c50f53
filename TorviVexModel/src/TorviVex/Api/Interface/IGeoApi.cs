/*
 * Contract for geographic queries on string coordinates: a distance check between two points,
 * reverse geocoding, and an address search around a point.
 */
using System.Threading.Tasks;
using TorviVex.Model.Geo;

namespace TorviVex.Api.Interface
{
    public interface IGeoApi
    {
        Task<GeoDistanceWithinRes> CheckDistanceAsync(double distance, string fromLatitude, string fromLongitude, string toLatitude, string toLongitude);
        Task<GeoReverseGeoCodeRes> ReverseGeocodeAsync(string latitude, string longitude);
        /// <summary>
        /// Radius, page and size may be left null.
        /// </summary>
        Task<GeoSearchAddressRes> SearchAddressAsync(string query, bool allowRawTypeAddress, string latitude, string longitude, int? radius = null, int? page = null, int? size = null);
    }
}

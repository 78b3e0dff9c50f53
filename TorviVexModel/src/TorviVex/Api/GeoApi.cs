/*
 * Calls three manager geo endpoints with GET requests through Flurl and parses each JSON reply
 * into its own response type. Each call starts from the shared client and adds a bearer token
 * taken from the config at that moment. It then sets its query parameters and awaits one round
 * trip; nothing is cached between calls.
 */
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using TorviVex.Api.Interface;
using TorviVex.Client;
using TorviVex.Model.Geo;

namespace TorviVex.Api
{
    /// <summary>
    /// Client for the geographic endpoints: distance check, reverse geocoding and address search.
    /// Null optional values are left out of the query.
    /// </summary>
    public class GeoApi : ApiBase, IGeoApi
    {
        /// <summary>
        /// Each instance creates its own LastMileClient for the configured server URL.
        /// GetAccessToken is passed as a delegate, so a token refreshed in the config is used by
        /// the next request.
        /// </summary>
        public GeoApi(IApiConfig apiConfig) : base(new LastMileClient(apiConfig.ServerUrl), apiConfig.GetAccessToken)
        {
        }

        public Task<GeoDistanceWithinRes> CheckDistanceAsync(double distance, string fromLatitude, string fromLongitude, string toLatitude, string toLongitude)
        {
            // distance goes out as a number. The four coordinates are strings passed through
            // unchanged, so their format is whatever the caller supplies.
            return RestClient.Request("/api/manager/v1/geo/distance-within")
                .WithOAuthBearerToken(GetToken())
                .SetQueryParam("distance", distance)
                .SetQueryParam("fromLatitude", fromLatitude, NullValueHandling.Remove)
                .SetQueryParam("fromLongitude", fromLongitude, NullValueHandling.Remove)
                .SetQueryParam("toLatitude", toLatitude, NullValueHandling.Remove)
                .SetQueryParam("toLongitude", toLongitude, NullValueHandling.Remove)
                .GetJsonAsync<GeoDistanceWithinRes>();
        }

        public Task<GeoReverseGeoCodeRes> ReverseGeocodeAsync(string latitude, string longitude)
        {
            return RestClient.Request("/api/manager/v1/geo/reverse-geocode")
                .WithOAuthBearerToken(GetToken())
                .SetQueryParam("latitude", latitude, NullValueHandling.Remove)
                .SetQueryParam("longitude", longitude, NullValueHandling.Remove)
                .GetJsonAsync<GeoReverseGeoCodeRes>();
        }

        public Task<GeoSearchAddressRes> SearchAddressAsync(string query, bool allowRawTypeAddress, string latitude, string longitude, int? radius = null, int? page = null, int? size = null)
        {
            // radius, page and size default to null, so a call that omits them sends none of them.
            // allowRawTypeAddress is a bool and is always sent, as true or false.
            return RestClient.Request("/api/manager/v1/geo/search-address")
                .WithOAuthBearerToken(GetToken())
                .SetQueryParam("query", query)
                .SetQueryParam("allowRawTypeAddress", allowRawTypeAddress)
                .SetQueryParam("latitude", latitude, NullValueHandling.Remove)
                .SetQueryParam("longitude", longitude, NullValueHandling.Remove)
                .SetQueryParam("radius", radius, NullValueHandling.Remove)
                .SetQueryParam("page", page, NullValueHandling.Remove)
                .SetQueryParam("size", size, NullValueHandling.Remove)
                .GetJsonAsync<GeoSearchAddressRes>();
        }
    }
}

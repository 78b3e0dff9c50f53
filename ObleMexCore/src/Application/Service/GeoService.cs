/*
 * Forwards geographic lookups to a geo API client and wraps each raw reply with
 * ApiHelper.CreateApiResponse. Coordinates are passed as strings, and any address that comes back
 * is tagged with the kind of lookup that produced it.
 */
using System.Threading.Tasks;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Domain.Model;
using TorviVex.Model;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using TorviVex.Api.Interface;

namespace ObleMex.Core.Application.Service
{
    public class GeoService : IGeoService
    {
        private readonly IUserSettingsService _userSettingsService;
        private readonly IGeoApi _geoApi;

        public GeoService(IUserSettingsService userSettingsService, IGeoApi geoApi)
        {
            _userSettingsService = userSettingsService;
            _geoApi = geoApi;
        }

        [Auth]
        public async Task<IApiResponse<bool?>> CheckDistanceAsync(double distance, LatLng from, LatLng to)
        {
            // The null-conditional chain turns a missing point or coordinate into a null string
            // rather than throwing.
            var response = await _geoApi.CheckDistanceAsync(
                distance: distance,
                fromLatitude: from?.Latitude?.ToString(),
                fromLongitude: from?.Longitude?.ToString(),
                toLatitude: to?.Latitude?.ToString(),
                toLongitude: to?.Longitude?.ToString());

            return ApiHelper.CreateApiResponse<bool?>(response, response?.DistanceWithin);
        }

        [Auth]
        public async Task<IApiResponse<GeoAddress>> ReverseGeocodeAsync(LatLng latLng)
        {
            // Unlike the other methods, latLng is dereferenced without a null check, so a null
            // argument throws here.
            var response = await _geoApi.ReverseGeocodeAsync(
                latitude: latLng.Latitude?.ToString(),
                longitude: latLng.Longitude?.ToString());

            var responseObj = ApiHelper.CreateApiResponse<GeoAddress>(response, response?.Address);
            // The tag is set only when an address came back, since Data can be null.
            if (responseObj.Data != null)
            {
                responseObj.Data.SearchType = GeoAddressSearchType.ReverseGeocode;
            }
            return responseObj;
        }

        [Auth]
        public async Task<IApiResponse<ItemList<GeoAddress>>> SearchAddressAsync(string query, bool allowRawTypeAddress, LatLng centerLatLng = null, int? radius = null, int? page = null, int? size = null)
        {
            var response = await _geoApi.SearchAddressAsync(
                query: query,
                allowRawTypeAddress: allowRawTypeAddress,
                latitude: centerLatLng?.Latitude?.ToString(),
                longitude: centerLatLng?.Longitude?.ToString(),
                radius: radius,
                page: page,
                size: size);
            // The whole response object is passed as the payload, so it has to be usable as the
            // item list itself.
            var responseObj = ApiHelper.CreateApiResponse<ItemList<GeoAddress>>(response, response);
            // Every returned item is marked as a POI search, and nothing is tagged when Data or
            // its Items are null.
            responseObj.Data?.Items?.ForEach(e => e.SearchType = GeoAddressSearchType.PoiSearch);
            return responseObj;
        }
    }
}

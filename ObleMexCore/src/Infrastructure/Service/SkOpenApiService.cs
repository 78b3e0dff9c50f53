/*
 * Searches the SK Open API POI endpoint for a keyword and maps the JSON reply into domain Address
 * objects through Mapper.ToAddressList. Each call builds and disposes its own WebClient, so calls
 * share no state beyond the app key and the count.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Model;
using ObleMex.Core.Infrastructure.Service.Interface;

namespace ObleMex.Core.Infrastructure.Service
{
    public class SKOpenApiService : IAddressService
    {
        private readonly string _appKey;
        private readonly int _count;

        /// <summary>
        /// count sets the size of the single result page that is requested, and it defaults to 99.
        /// </summary>
        public SKOpenApiService(string appKey, int count = 99)
        {
            _appKey = appKey;
            _count = count;
        }

        public async Task<List<Address>> SearchAddressAsync(string keyword)
        {
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers.Add(HttpRequestHeader.Accept, "application/json");
                client.Headers.Add("appKey", _appKey);
                client.QueryString.Add("version", "1");
                // Only page 1 is requested, so a search returns at most one page of _count
                // results.
                client.QueryString.Add("page", "1");
                client.QueryString.Add("count", _count.ToString());
                client.QueryString.Add("searchKeyword", keyword);
                // Coordinates are requested as WGS84 latitude and longitude.
                client.QueryString.Add("resCoordType", "WGS84GEO");

                client.QueryString.Add("searchType", "all");
                client.QueryString.Add("searchtypCd", "A");

                // A non-success HTTP status makes DownloadStringTaskAsync throw a WebException,
                // which propagates to the caller.
                var json = await client.DownloadStringTaskAsync(InfraVariables.SkApiPoiUrl);
                var skAddr = JsonConvert.DeserializeObject<SKAddress>(json);
                return Mapper.ToAddressList(skAddr);
            }
        }
    }
}

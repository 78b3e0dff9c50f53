using System.Collections.Generic;

using Newtonsoft.Json;

namespace ObleMex.Core.Infrastructure.Model
{
    /// <summary>
    /// Response of the SK POI search (searchPoiInfo.pois.poi[]).
    /// </summary>
    public class SKAddress
    {
        [JsonProperty("searchPoiInfo")]
        public SearchPoiInfo SearchPoiInfo { get; set; }
    }

    public class SearchPoiInfo
    {
        [JsonProperty("pois")]
        public Pois Pois { get; set; }
    }

    public class Pois
    {
        [JsonProperty("poi")]
        public List<Poi> Poi { get; set; }
    }

    /// <summary>
    /// One search result; every value arrives as text, coordinates included.
    /// </summary>
    public class Poi
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("noorLat")]
        public string NoorLat { get; set; }         // 위도

        [JsonProperty("noorLon")]
        public string NoorLon { get; set; }         // 경도

        [JsonProperty("upperAddrName")]
        public string UpperAddrName { get; set; }   // 시/도

        [JsonProperty("middleAddrName")]
        public string MiddleAddrName { get; set; }  // 구/군

        [JsonProperty("lowerAddrName")]
        public string LowerAddrName { get; set; }   // 읍/면/동

        [JsonProperty("detailAddrName")]
        public string DetailAddrName { get; set; }  // 리

        [JsonProperty("mlClass")]
        public string MlClass { get; set; }         // 산 여부 ("2": 산)

        [JsonProperty("firstNo")]
        public string FirstNo { get; set; }         // 지번1

        [JsonProperty("secondNo")]
        public string SecondNo { get; set; }        // 지번2

        [JsonProperty("roadName")]
        public string RoadName { get; set; }        // 도로명

        [JsonProperty("firstBuildNo")]
        public string FirstBuildNo { get; set; }    // 건물1

        [JsonProperty("secondBuildNo")]
        public string SecondBuildNo { get; set; }   // 건물2

        [JsonProperty("collectionType")]
        public string CollectionType { get; set; }  // "poi" 이면 건물명 사용
    }
}

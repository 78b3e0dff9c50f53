/*
 * Adds one page of OverloadRequestListItemDto rows, read from the data key, to the
 * PaginationResponse fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using TorviVex.Model.Overload;

namespace TorviVex.Model.Overload
{
    public class FindOverloadRequestListRes : PaginationResponse
    {
        [JsonProperty("data")] public List<OverloadRequestListItemDto> Data { get; set; }
    }
}

/*
 * Carries the found operators as OperatorDto items, on top of the inherited PaginationResponse
 * members.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerFindOperatorsRes : PaginationResponse
    {
        [JsonProperty("operators")] public List<OperatorDto> Operators { get; set; }
    }
}

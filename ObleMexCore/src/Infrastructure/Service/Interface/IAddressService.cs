/*
 * Looks up addresses that match a search keyword and returns them asynchronously as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Infrastructure.Service.Interface
{
    public interface IAddressService
    {
        /// <summary>
        /// 키워드로 주소 검색
        /// </summary>
        Task<List<Address>> SearchAddressAsync(string keyword);
    }
}

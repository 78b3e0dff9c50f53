namespace ObleMex.Core.Application.Service.Interface
{
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using Domain.Model;
	using Model.Interface;

	/// <summary>
	/// CargoOwners is a cache; reading it does not fetch, so it may be empty until a refresh
	/// completes.
	/// </summary>
	public interface IAgentPersonalExtraChargeService
	{
		/// <summary>
		/// 캐시된 출발지 목록을 반환합니다.
		/// RefreshCargoOwnersAsync()를 호출하거나, 캐시 갱신 이벤트를 구독하여 이벤트 핸들러에서 이 getter를 호출해 주세요.
		/// </summary>
		List<string> CargoOwners { get; }

		/// <summary>
		/// 출발지 목록 캐시를 강제 갱신합니다.
		/// </summary>
		Task RefreshCargoOwnersAsync();

		/// <summary>
		/// 출발지의 추가 요금 히스토리 목록을 조회합니다.
		/// </summary>
		Task<IApiResponse<ItemList<AgentPersonalExtraChargeHistory>>> FindCargoOwnersHistoriesAsync(AgentPersonalExtraChargeHistoriesFilter filter);
	}
}

namespace ObleMex.Core.Application.Service.Interface
{
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using Domain.Model;
	using Model.Interface;

	/// <summary>
	/// Order event history is limited to orders assigned to the calling agent.
	/// </summary>
	public interface IMonitoringService
	{
		/// <summary>
		/// 특정 주문에 대한 이벤트(Action 또는 Alert) 기록을 조회합니다.
		/// 에이전트가 자신에게 배정된 주문에 대해 조회합니다.
		/// </summary>
		/// <param name="orderId">주문ID</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="Domain.Model.ValueExceptions.ValueException"></exception>
		Task<IApiResponse<IEnumerable<OrderEvent>>> FindOrderEventsAsync(long orderId, int? page, int? size);
	}
}

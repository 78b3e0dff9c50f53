namespace ObleMex.Core.Application.Service.Interface
{
	using System.Collections.Generic;
	using System.IO;
	using System.Threading.Tasks;
	using Domain.Enums;
	using Domain.Model;
	using Model.Interface;

	/// <summary>
	/// Order operations; most throw for out-of-range IDs or orders in an unmanageable state rather
	/// than returning a failed response.
	/// </summary>
	public interface IOrderService
	{
		/// <summary>
		/// 배송 진행 중인 주문에 대한 전달사항을 업데이트 해요.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="System.InvalidOperationException"></exception>
		Task<IApiResponse> UpdateNotesAsync(long orderId, string notes);

		/// <summary>
		/// 배송 진행 중인 주문에 대한 수령회사를 업데이트 해요.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="System.InvalidOperationException"></exception>
		Task<IApiResponse> UpdateDestCompanyNameAsync(long orderId, string destCompanyName);

		/// <summary>
		/// 주문의 배송 상태를 업데이트 해요.
		/// </summary>
		/// <param name="orderId">주문ID</param>
		/// <param name="status">변경할 주문의 배송 상태 (집화중, 배송중, 배송완료)</param>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="System.InvalidOperationException"></exception>
		/// <exception cref="System.ArgumentException">지정된 배송상태로의 변경할 수 없거나, 주문이 처리할 수 있는 상태가 아닌 경우</exception>
		Task<IApiResponse> ChangeStatusAsync(long orderId, OrderStatus status);

		/// <summary>
		/// 상주 주문에 대한 배차 취소 요청
		/// </summary>
		/// <param name="orderId">취소할 주문의 ID</param>
		/// <returns>주문 취소 요청에 대한 결과 객체가 반환됩니다.</returns>
		Task<IApiResponse> CancelPartnerSubmitOrderAsync(long orderId);

		/// <summary>
		/// 배차 담당자/contractor)가 목록 조회
		/// </summary>
		Task<IApiResponse<Orders>> FindOrdersAsync(OrderFilter filter);

		/// <summary>
		/// 남은 배정가능 수량과 내가 받는 물량 찾기
		/// </summary>
		/// <param name="orderId">주문 ID</param>
		/// <param name="agentId">에이전트 ID</param>
		Task<IApiResponse<OrderStatusForAssign>> GetOrderStatusForAssignAsync(long? orderId, long? agentId);

		/// <summary>
		/// 주문에 에이전트를 배차
		/// </summary>
		/// <param name="orderId">주문ID</param>
		/// <param name="agentId">기사ID</param>
		Task<IApiResponse<Order>> AssignAgentAsync(long orderId, long agentId, long? extraCharge = default, string extraChargeReason = default);

		/// <summary>
		/// 주문 상세 정보를 조회합니다.
		/// </summary>
		/// <param name="orderId">주문ID</param>
		Task<IApiResponse<Order>> GetOrderDetailAsync(long orderId);

		/// <summary>
		/// 상주 주문 목록
		/// </summary>
		Task<IApiResponse<Orders>> ListPartnerOrdersAsync(OrderListFilterByPartner filter);

		/// <summary>
		/// Lists the pricing plans; takes no filter.
		/// </summary>
		Task<IApiResponse<IEnumerable<PricingPlan>>> PricingPlanAsync();

		/// <summary>
		/// 주문의 결제 히스토리 목록을 조회합니다.
		/// </summary>
		/// <param name="orderId">주문ID</param>
		Task<IApiResponse<IEnumerable<PaymentHistory>>> GetOrderPayHistoryAppendResultAsync(long orderId);

		/// <summary>
		/// 주문의 과적 확인 결과와 운행 가이드 목록을 조회합니다.
		/// </summary>
		/// <param name="orderId">주문ID</param>
		Task<IApiResponse<string>> GetOrderOverloadAndDeliveryGuideAsync(long orderId);

		/// <summary>
		/// 조건에 맞는 주문 목록을 엑셀로 다운로드 합니다.
		/// </summary>
		Task<IApiResponse<Stream>> ExcelFindOrdersAsync(OrderFilter filter);

		/// <summary>
		/// 주문의 도착지를 수정 가능한지 조회합니다.
		/// </summary>
		/// <param name="orderId">주문ID</param>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="TorviVex.Exception.OrderStatusUnableToManageException"></exception>
		Task<IApiResponse<DestinationUpdateAvailability>> GetDestinationUpdateAvailabilityAsync(long orderId);

		/// <summary>
		/// 주문의 도착지를 수정합니다.
		/// </summary>
		/// <param name="orderId">주문ID</param>
		/// <param name="address">도착지 주소</param>
		/// <param name="detailAddress">도착지 상세주소(공동현관 비밀번호 등 안내사항)</param>
		/// <returns>원주문과 동일한 주문을 생성할 수 있는 가격 정책 ID</returns>
		/// <exception cref="TorviVex.Exception.OrderStatusUnableToPatchDestinationAddressException"></exception>
		/// <exception cref="TorviVex.Exception.NoAreaPricingPolicyFoundException"></exception>
		Task<IApiResponse<long?>> UpdateOrderDestinationAsync(long orderId, GeoAddress address, string detailAddress);

		/// <summary>
		/// 주문을 등록하려는 영역에 대한 강제배차(특별요금) 설정 조회
		/// </summary>
		/// <param name="orderId">주문ID</param>
		Task<IApiResponse<RegionalFixedPricingPolicy>> GetRegionalFixedPricingPolicyAsync(long orderId);
	}
}

namespace ObleMex.Core.Application.Service.Interface
{
	using System.Threading.Tasks;
	using Domain.Model;
	using Model.Interface;

	/// <summary>
	/// Receives the new count of overload requests still awaiting a response.
	/// </summary>
	public delegate void AwaitingCountChangedHandler(int count);

	/// <summary>
	/// Overload checks; ValueException reports invalid input values such as request numbers.
	/// </summary>
	public interface IOverloadService
	{
		/// <summary>
		/// 과적 확인 요청 응답대기 건수 조회
		/// </summary>
		event AwaitingCountChangedHandler AwaitingCountChanged;

		/// <summary>
		/// 과적 확인 요청 응답대기 건수를 갱신합니다.
		/// </summary>
		Task RefreshOverloadRequestAwaitingCountAsync();

		/// <summary>
		/// 과적 확인 요청 목록 조회
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="ValueException"></exception>
		Task<IApiResponse<ItemList<OverloadRequest>>> FindOverloadRequestListAsync(OverloadRequestFilter filter);

		/// <summary>
		/// 과적 확인 요청 상세 정보 조회
		/// </summary>
		/// <param name="requestId">과적 확인 요청 번호</param>
		/// <exception cref="ValueException"></exception>
		Task<IApiResponse<OverloadRequestDetail>> GetOverloadRequestAsync(long requestId);

		/// <summary>
		/// 과적 건에 대한 운행 허가 조치
		/// </summary>
		/// <param name="requestId">과적 확인 요청 번호</param>
		/// <exception cref="ValueException"></exception>
		Task<IApiResponse> ApproveOverloadRequestAsync(long requestId);

		/// <summary>
		/// 과적 건에 대한 운행 불가 조치
		/// </summary>
		/// <param name="requestId">과적 확인 요청 번호</param>
		/// <param name="decisionReason">운행 불가 사유</param>
		/// <exception cref="ValueException"></exception>
		Task<IApiResponse> RejectOverloadRequestAsync(long requestId, string decisionReason);
	}
}

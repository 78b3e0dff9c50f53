namespace ObleMex.Core.Application.Service.Interface
{
	using System.Threading.Tasks;
	using Domain.Model;
	using Model.Interface;

	/// <summary>
	/// Geo lookups return wrapped results; argument checks throw before any request is made.
	/// </summary>
	public interface IGeoService
	{
		/// <summary>
		/// 배달 수수료 계산을 위해 구간 거리를 산출해요.
		/// 구간의 구분을 서로 다른 행정구로 하지만, 서비스 지역 내의 위치 관계에 따라 변동될 수 있어요.
		/// </summary>
		/// <param name="distance">출발지와 도착지 사이의 거리. (단위: m)</param>
		/// <param name="from">출발지 위치</param>
		/// <param name="to">도착지 위치</param>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="System.ArgumentNullException"></exception>
		Task<IApiResponse<bool?>> CheckDistanceAsync(double distance, LatLng from, LatLng to);

		/// <summary>
		/// 주어진 좌표에 해당하는 주소 정보(시, 동, 구)를 조회해요.
		/// </summary>
		/// <param name="latLng">주소를 조회할 좌표 (경위도)</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		Task<IApiResponse<GeoAddress>> ReverseGeocodeAsync(LatLng latLng);

		/// <summary>
		/// 문자열 쿼리로 주소를 검색합니다
		/// </summary>
		/// <param name="query">검색하고자 하는 텍스트 문자열 (Ex: 삼성역2번출구)</param>
		/// <param name="centerLatLng">검색 중심 좌표 (옵션)</param>
		/// <param name="radius">중심 좌표로부터 검색 반경 (미터단위, 옵션)</param>
		/// <param name="page">1-based 페이지 번호 (기본값:1)</param>
		/// <param name="size">페이지 별 요청 크기 (기본값:10)</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		Task<IApiResponse<ItemList<GeoAddress>>> SearchAddressAsync(string query, bool allowRawTypeAddress, LatLng centerLatLng = null, int? radius = null, int? page = null, int? size = null);
	}
}

/*
 * Response shape: success flag, error, and a covariant typed Data payload.
 */
namespace ObleMex.Core.Application.Model.Interface
{
	using Application.Enums;

	public interface IApiResponse
	{
		bool IsSuccess { get; }
		ApiError Error { get; }
	}

	public interface IApiResponse<out T> : IApiResponse
	{
		T Data { get; }
	}
}

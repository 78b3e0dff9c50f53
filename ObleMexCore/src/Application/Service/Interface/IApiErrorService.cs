/*
 * Contract for a service that shows a message for an ApiError.
 */
namespace ObleMex.Core.Application.Service.Interface
{
	using Model;

	public interface IApiErrorService
	{
		void ShowMessage(ApiError apiError);
	}
}

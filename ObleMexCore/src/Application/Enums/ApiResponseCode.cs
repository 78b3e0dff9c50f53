/*
 * Lists result codes: NULL, success, failure and two error-data cases.
 */
namespace ObleMex.Core.Application.Enums
{
	public enum ApiResponseCode
	{
		NULL,
		EMPTY_ERROR_DATA,
		ERROR_CODE_NOT_FOUND,
		SUCCESS,
		FAILURE,
	}
}

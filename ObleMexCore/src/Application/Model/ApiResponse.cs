/*
 * Result wrappers for service calls: ApiResponse carries a success flag and an optional ApiError,
 * and ApiResponse<T> adds a payload. StoreApiResponse and its generic form mirror them with a
 * StoreApiError that also holds the raw store error. The store types form a separate hierarchy and
 * do not derive from ApiResponse or implement IApiResponse.
 */
using TorviVex.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Application.Model
{
    public class ApiError
    {
        public ErrorCode ErrorCode { get; }
        public string Message { get; }

        public ApiError(ErrorCode errorCode, string message)
        {
            ErrorCode = errorCode;
            Message = message;
        }

        public override string ToString()
        {
            // Renders as "code : message", using the enum member name for the code.
            return $"{ErrorCode} : {Message}";
        }
    }

    public class StoreApiError : ApiError
    {
        public StoreRawErrorDto RawError { get; }

        public StoreApiError(ErrorCode errorCode, string message, StoreRawErrorDto rawError) : base(errorCode, message)
        {
            RawError = rawError;
        }
    }
    
    public class ApiResponse : IApiResponse
    {
        /// <summary>
        /// Each access builds a new instance with a null Error, and Fail does the same, so a caller
        /// cannot read a reason from it.
        /// </summary>
        public static IApiResponse Success => new ApiResponse(true, null);
        public static IApiResponse Fail => new ApiResponse(false, null);

        public bool IsSuccess { get; }
        public ApiError Error { get; }

        public ApiResponse(bool isSuccess, ApiError error)
        {
            IsSuccess = isSuccess;
            Error = error;
        }
    }

    public class ApiResponse<T> : ApiResponse, IApiResponse<T>
    {
        public T Data { get; }

        public ApiResponse(bool isSuccess, ApiError error, T data) : base(isSuccess, error)
        {
            Data = data;
        }
    }

    /// <summary>
    /// Its Error is typed as StoreApiError, so RawError is reachable without a cast.
    /// </summary>
    public class StoreApiResponse
    {
        public bool IsSuccess { get; }
        public StoreApiError Error { get; }
        
        public StoreApiResponse(bool isSuccess,  StoreApiError error)
        {
            IsSuccess = isSuccess;
            Error = error;
        }
    }
    
    public class StoreApiResponse<T> : StoreApiResponse
    {
        public T Data { get; }
        
        public StoreApiResponse(bool isSuccess, StoreApiError error, T data) : base(isSuccess, error)
        {
            Data = data;
        }
    }
}

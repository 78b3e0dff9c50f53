/*
 * Turns TorviVex responses and their DTO payloads into ApiResponse objects, converting error DTOs
 * to ApiError and data DTOs through Mapper. The overloads taking IResponse read only Success and
 * Error and forward to the bool overloads, so a null response counts as a failure without error
 * details. The data overloads reuse the error-only overload to build their error part. The two
 * empty-response helpers produce successful results for calls that return no body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorviVex.Model;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Application.Util
{
    static class ApiHelper
    {
        public static ApiResponse CreateApiResponse(IResponse<IError> response)
        {
            return CreateApiResponse(response?.Success ?? false, response?.Error);
        }

        public static ApiResponse<IEnumerable<T>> CreateApiResponse<T>(IResponse<IError> response, IEnumerable<object> dataDto)
        {
            return CreateApiResponse<T>(response?.Success ?? false, dataDto, response?.Error);
        }

        public static ApiResponse<T> CreateApiResponse<T>(IResponse<IError> response, object dataDto)
        {
            return CreateApiResponse<T>(response?.Success ?? false, dataDto, response?.Error);
        }

        public static ApiResponse CreateApiResponse(bool isSuccess, IError errorDto)
        {
            ApiError error = null;
            // An error object is built only for a failure that carries an error DTO; a success, or
            // a failure without details, leaves Error null.
            if (!isSuccess && errorDto != null)
            {
                // An error code string that StringToEnum cannot turn into an ErrorCode yields
                // FAILED; DisplayMessage wins over Message unless it is null or empty, e.g.
                // DisplayMessage "" and Message "timeout" gives "timeout".
                error = new ApiError
                (
                    errorCode: Mapper.StringToEnum<ErrorCode>(errorDto.ErrorCode) ?? ErrorCode.FAILED,
                    message: string.IsNullOrEmpty(errorDto.DisplayMessage) ? errorDto.Message : errorDto.DisplayMessage
                );
            }
            return new ApiResponse(isSuccess: isSuccess, error: error);
        }

        public static ApiResponse<IEnumerable<T>> CreateApiResponse<T>(bool isSuccess, IEnumerable<object> dataDto, IError errorDto)
        {
            ApiResponse mappedResponse = CreateApiResponse(isSuccess, errorDto);

            IEnumerable<T> mappedData = null;
            if (isSuccess && dataDto != null)
            {
                // Select is deferred, so each DTO is mapped only when the result is enumerated,
                // and mapped again on every further enumeration.
                mappedData = dataDto.Select(x => Mapper.Map<T>(x));
            }

            return new ApiResponse<IEnumerable<T>>
            (
                isSuccess: isSuccess,
                error: mappedResponse.Error,
                data: mappedData
            );
        }

        public static ApiResponse<T> CreateApiResponse<T>(bool isSuccess, object dataDto, IError errorDto)
        {
            ApiResponse mappedResponse = CreateApiResponse(isSuccess, errorDto);

            T mappedData = default;
            if (dataDto != null)
            {
                // A payload already of type T is passed through even when the call failed; any
                // other payload is mapped only on success, so a failed call carrying a DTO gives
                // default(T).
                if (dataDto is T value)
                {
                    // primitive 타입의 포장클래스 처리
                    mappedData = value;
                }
                else if (isSuccess)
                {
                    // Map을 이용한 DTO -> ApiModel 변환
                    mappedData = Mapper.Map<T>(dataDto);
                }
            }

            return new ApiResponse<T>
            (
                isSuccess: isSuccess,
                error: mappedResponse.Error,
                data: mappedData
            );
        }

        // Request body가 없는 응답을 파싱
        public static ApiResponse<T> CreateEmptyResponse<T>()
        {
            // Activator.CreateInstance needs T to have a public parameterless constructor; for a
            // value type it gives that type's default value.
            return new ApiResponse<T>(isSuccess: true, error: null, data: (T)Activator.CreateInstance(typeof(T)));
        }

        // Request body가 없는 Collection 응답을 파싱
        public static ApiResponse<IEnumerable<T>> CreateEnumerableEmptyResponse<T>()
        {
            return new ApiResponse<IEnumerable<T>>(isSuccess: true, error: null, data: Enumerable.Empty<T>());
        }
    }
}

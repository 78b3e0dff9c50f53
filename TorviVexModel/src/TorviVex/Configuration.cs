using Flurl.Http;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using TorviVex.Client;
using TorviVex.Model;

namespace TorviVex
{
    public static class Configuration
    {
        /// <summary>
        /// 서버 에러가 발생했을 때 발생하는 이벤트
        /// </summary>
        public static event EventHandler<ErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// App Version
        /// </summary>
        public static string AppVersion { get; set; }

        /// <summary>
        /// 현재 시간 (서버 시간을 기반으로 보정된 시간)
        /// </summary>
        public static DateTime CurrentDateTime => DateTime.Now + (_localTimeInterval ?? TimeSpan.Zero);

        /// <summary>
        /// 서버 시간과 현재 시간의 차이
        /// </summary>
        private static TimeSpan? _localTimeInterval;

        /// <summary>
        /// Runs once, before first use of any member. It resets Flurl global settings, so any
        /// global settings made earlier are discarded. It also replaces Json.NET defaults for every
        /// caller in the process.
        /// </summary>
        static Configuration()
        {
            FlurlHttp.GlobalSettings.ResetDefaults();
            FlurlHttp.GlobalSettings.AfterCall = ApiAfterCallHandler;
            FlurlHttp.GlobalSettings.OnError = ErrorHandler;

            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                // default 값은 제외하고 JSON 변환
                DefaultValueHandling = DefaultValueHandling.Ignore,

                // DateTime 은 로컬 시간으로 변환
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
            };
        }

        /// <summary>
        /// API 호출 후 Date 헤더를 이용하여 로컬 시간과 시간 차이 계산
        /// </summary>
        /// <param name="arg"></param>
        private static void ApiAfterCallHandler(FlurlCall arg)
        {
            // Only responses carrying a Date header update the offset. Failed calls without a
            // response leave the previous offset in place.
            if (arg.Response?.Headers.Contains("Date") == true)
            {
                var serverTime = DateTime.Parse(arg.Response.Headers.FirstOrDefault("Date"));
                // Offset = server - local. Example: server 10:00:05, local 10:00:00 gives +5s, so
                // CurrentDateTime adds five seconds to DateTime.Now.
                _localTimeInterval = serverTime - DateTime.Now;
            }
        }

        /// <summary>
        /// 에러 핸들러
        /// </summary>
        private static async void ErrorHandler(FlurlCall obj)
        {
            if (obj == null) return;

            // Marks the failure handled so Flurl does not rethrow it to the caller. Subscribers of
            // ErrorOccurred receive it instead.
            obj.ExceptionHandled = true;

            // async void: the event fires after the awaited body read, and exceptions here are not
            // seen by the original caller.
            ErrorOccurred?.Invoke(obj.Request, await GetErrorEventArgsAsync(obj));
        }

        private static async Task<ErrorEventArgs> GetErrorEventArgsAsync(FlurlCall arg)
        {
            var client = arg.Request.Client as ClientBase;
            return new ErrorEventArgs
            {
                StatusCode = arg.Response?.StatusCode,
                ResponseContent = await client?.GetErrorMessageAsync(arg.Response),
                Exception = arg.Exception
            };
        }
    }
}

using System;

namespace TorviVex.Model
{
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// 응답 코드
        /// </summary>
        public int? StatusCode { get; set; }

        /// <summary>
        /// 응답값 
        /// </summary>
        public string ResponseContent { get; set; }

        /// <summary>
        /// 발생한 예외
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// A missing exception or status code shows as empty text, for example " ()" followed by
        /// the body.
        /// </summary>
        public override string ToString()
        {
            return $"{Exception?.Message} ({StatusCode})\n\n{ResponseContent}";
        }
    }
}

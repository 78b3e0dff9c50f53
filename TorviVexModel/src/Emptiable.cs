using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 삭제나 갱신시 전달하고자 하는 Value가 Null이 아니고 JSON 변환시 필요하다.
    /// 이럴때 전달하고자 하는 value에 이 클래스를 Wrapping 한다음 전송한다.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    
    public class Emptiable<T>
    {
        [JsonProperty("value")]
        public T Value { get; set; }

        /// <summary>
        /// Wrapping sends an object with a "value" key, so a value that default-value handling
        /// would drop is still sent.
        /// </summary>
        public Emptiable(T value)
        {
            Value = value;
        }
    }
}

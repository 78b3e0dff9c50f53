using System;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// One on/off period of a branch's weather extra charge.
    /// </summary>
    public class WeatherExtraCharge
    {
        public long? Id { get; set; }
        public Partner Partner { get; set; }
        public DateTime? EnabledAt { get; set; }   // 적용 일시
        public User EnabledBy { get; set; }   // 적용자
        public DateTime? DisabledAt { get; set; }   // 해제 일시
        public User DisabledBy { get; set; }   // 해제자
    }
}

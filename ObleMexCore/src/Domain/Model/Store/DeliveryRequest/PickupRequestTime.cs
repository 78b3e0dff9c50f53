namespace ObleMex.Core.Domain.Model.Store.DeliveryRequest
{
    /// <summary>
    /// One pickup time option in minutes; disabled options are shown but cannot be chosen.
    /// </summary>
    public class PickupRequestTime
    {
        public int Time { get; set; }   // 픽업 요청 시간 (분)
        public bool Enabled { get; set; }   // 선택 가능
    }
}

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Order counts per status for the searched orders.
    /// </summary>
    public class OrderCount
    {
        public long? AwaitingOrdersCount { get; set; }   // 대기
        public long? SubmittedOrdersCount { get; set; }   // 요청
        public long? AssignedOrdersCount { get; set; }   // 배정
        public long? PickedUpOrdersCount { get; set; }   // 픽업
        public long? DeliveredOrdersCount { get; set; }   // 완료
        public long? CanceledOrdersCount { get; set; }   // 취소
    }
}

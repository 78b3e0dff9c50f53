namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 다중 배정에서 주문 하나의 배정 상태. None = 0 is an order not yet reached.
    /// </summary>
    public enum AssigningOrderStatus
    {
        None,       // 대기
        Success,    // 배정 성공
        Fail,       // 배정 실패
        Cancel      // 배정 취소
    }
}

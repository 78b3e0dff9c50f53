namespace ObleMex.Core.Domain.Model.Constant
{
    /// <summary>
    /// 가게배송요청 Properties 값에 대한 Policy
    /// </summary>
    public static class StoreDeliveryRequestPolicy
    {
        /// <summary>
        /// 최대 물품 가액
        /// </summary>
        public const int MaximumCargoPrice = 5000000;

        /// <summary>
        /// 개당 보증금
        /// </summary>
        public const int DepositPerDisposableCup = 300;

        /// <summary>
        /// 최대 일회용컵 개수
        /// </summary>
        public const int MaximumNumberOfDisposableCups = 33333;
    }
}

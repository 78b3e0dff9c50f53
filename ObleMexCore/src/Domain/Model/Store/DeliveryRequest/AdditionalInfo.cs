/*
 * Extra request details; the cup deposit is an int, zero when unset.
 */
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Domain.Model.Store.DeliveryRequest
{
    public class AdditionalInfo
    {
        public StoreDeliverySource Source { get; set; }   // 주문 플랫폼
        public int DisposableCupDepositAmount { get; set; }   // 일회용컵 보증금
    }
}

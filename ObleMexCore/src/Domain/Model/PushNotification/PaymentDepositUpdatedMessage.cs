/*
 * Pairs a partner identifier with an updated deposit value in a push message.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model.PushNotification
{
    public class PaymentDepositUpdatedMessage
    {
        public long PartnerId { get; set; }
        public long Value { get; set; }
    }
}

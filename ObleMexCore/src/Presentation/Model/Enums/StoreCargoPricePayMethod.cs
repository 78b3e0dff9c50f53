using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 가게 배송비 결제 수단
    /// </summary>
    public enum StoreCargoPricePayMethod
    {
        /// <summary>
        /// 선불
        /// </summary>
        [LocalizedEnum("billing_amount_pay_method_prepaid", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "PREPAID")]
        Prepaid = 0,
        /// <summary>
        /// 현장결제 - 카드
        /// </summary>
        [LocalizedEnum("billing_amount_pay_method_card", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "AT_DEST_CARD")]
        DestCard = 1,
        /// <summary>
        /// 현장결제 - 현금
        /// </summary>
        [LocalizedEnum("billing_amount_pay_method_cash", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "AT_DEST_CASH")]
        DestCash = 2
    }
}

/*
 * Lists four insurance payment states, each with a LocalizedEnum key and an upper-case EnumMember
 * string such as "TRANSFERRING".
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Domain.Enums
{
    public enum InsurancePaymentStatus
    {
        [LocalizedEnum("insurance_payment_status_completed", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "COMPLETED")]
        Completed,

        [LocalizedEnum("insurance_payment_status_pending", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "PENDING")]
        Pending,

        [LocalizedEnum("insurance_payment_status_transferring", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "TRANSFERRING")]
        Transferring,

        /// <summary>
        /// None is declared last with value 3, so default(InsurancePaymentStatus) is Completed, not
        /// None, and an unset field reads as completed.
        /// </summary>
        [LocalizedEnum("insurance_payment_status_none", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "NONE")]
        None,
    }
}

/*
 * Pay methods for a billing amount. Each is labelled through a LocalizedEnum attribute that names
 * a Resources entry with nameof, so a renamed or removed resource fails to compile.
 */
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum BillingAmountPayMethod
    {
        [LocalizedEnum(nameof(Resources.billing_amount_pay_method_cash), NameResourceType = typeof(Resources))] CASH,
        [LocalizedEnum(nameof(Resources.billing_amount_pay_method_card), NameResourceType = typeof(Resources))] CARD,
        [LocalizedEnum(nameof(Resources.billing_amount_pay_method_prepaid), NameResourceType = typeof(Resources))] PREPAID,
        [LocalizedEnum(nameof(Resources.billing_amount_pay_method_unknown), NameResourceType = typeof(Resources))] UNKNOWN
    }
}

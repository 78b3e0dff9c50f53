/*
 * Carries an optional payment deposit amount as a whole number.
 */
namespace ObleMex.Core.Domain.Model
{
    public class PaymentDeposit
    {
        public long? Amount { get; set; }
    }
}

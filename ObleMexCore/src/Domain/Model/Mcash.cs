/*
 * Balance snapshot in Mcash, including pending and withdrawable amounts and when the withdrawable
 * figure was fetched; payment deposit may be absent.
 */
using System;

namespace ObleMex.Core.Domain.Model
{
    public class Mcash
    {
        public double McashAmount { get; set; }
        public double AccountDepositAmount { get; set; }
        public double? PaymentDepositAmount { get; set; }
        public double PendingMcashAmount { get; set; }
        public double WithdrawableMcashAmount { get; set; }
        public DateTime WithdrawableMcashFetchTime { get; set; }
    }
}

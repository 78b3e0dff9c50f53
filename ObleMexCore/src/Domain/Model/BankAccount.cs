/*
 * Account holder, account number and bank.
 */
namespace ObleMex.Core.Domain.Model
{
    public class BankAccount
    {
        public string AccountHolder { get; set; } // 예금주
        public string AccountNumber { get; set; } // 계좌번호
        public Bank Bank { get; set; }

        public override string ToString()
        {
            // A null Bank leaves an empty slot: "123", no bank and holder "H" give "123  H".
            return $"{AccountNumber} {Bank?.Name} {AccountHolder}";
        }
    }
}

/*
 * Bank account of a store, kept as three plain text values with no checks.
 */
namespace ObleMex.Core.Domain.Model.Store
{
    public class StoreBankAccount
    {
        public string BankName { get; set; }
        public string AccountOwner { get; set; }   // 예금주
        public string AccountNumber { get; set; }   // 계좌번호
    }
}

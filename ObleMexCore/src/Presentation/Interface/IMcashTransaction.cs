using System.Threading.Tasks;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Presentation.Interface
{
    /// <summary>
    /// Mcash 거래 수단 (출금, 송금)
    /// </summary>
    public interface IMcashTransaction
    {
        /// <summary>
        /// Whether the entered values are enough to transact; listeners are told on the
        /// nameof(IMcashTransaction) channel when it may have changed.
        /// </summary>
        bool CanTransact { get; }

        Task LoadAsync();

        /// <summary>
        /// Returns whether the transaction succeeded and, on failure, the server's error code.
        /// </summary>
        Task<(bool IsSuccess, ErrorCode? ErrorCode)> TransactAsync(string password);
    }
}

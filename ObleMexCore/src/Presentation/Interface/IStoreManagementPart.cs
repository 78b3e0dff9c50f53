using System;
using System.Threading.Tasks;

namespace ObleMex.Core.Presentation.Interface
{
    /// <summary>
    /// 가게 관리 팝업의 탭(Part)
    /// </summary>
    public interface IStoreManagementPart
    {
        /// <summary>
        /// Raised when the part can no longer show its store, so the whole popup closes.
        /// </summary>
        event EventHandler ForceClosed;

        /// <summary>
        /// 가맹점 아이디
        /// </summary>
        long StoreId { get; set; }

        /// <summary>
        /// 변경사항 확인
        /// </summary>
        bool HasChanged { get; }

        /// <summary>
        /// Runs each time the part is selected.
        /// </summary>
        Task LoadAsync();
    }
}

using System;

namespace ObleMex.Core.Presentation.Interface
{
    /// <summary>
    /// 배달원 관리 팝업의 탭(Part)
    /// </summary>
    public interface IAgentManagementPart
    {
        /// <summary>
        /// Raised when the part can no longer show its agent, so the whole popup closes.
        /// </summary>
        event EventHandler ForceClosed;

        /// <summary>
        /// 변경사항 확인
        /// </summary>
        bool HasChanged { get; }

        /// <summary>
        /// Runs each time the part is selected.
        /// </summary>
        void Loaded();

        /// <summary>
        /// Runs once for every part when the popup has closed.
        /// </summary>
        void Closed();
    }
}

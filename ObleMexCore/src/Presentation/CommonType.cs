using System;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.Core.Presentation
{
    /// <summary>
    /// Values shared by several view models: analytics categories and the view model types whose
    /// names are used as messenger tokens.
    /// </summary>
    public static class CommonType
    {
        /// <summary>
        /// 배송지 정보 변경 (analytics category)
        /// </summary>
        public const string DestAddressChange = "배송지정보변경";

        public static readonly Type MonitoringViewModelType = typeof(MonitoringViewModel);

        public static readonly Type OrderDetailViewModelType = typeof(OrderDetailViewModel);
    }
}

/*
 * Holds the account management page's four tab view models and the signed-in user's manager type,
 * and reports tab switches to analytics. The view models are injected once and exposed as get-only
 * properties. For OPERATOR users the selected tab index is shifted by one before it is turned into
 * an analytics label, so their index 0 is reported with the second of the four labels. Events go
 * through the default WeakReferenceMessenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;

namespace ObleMex.Core.Presentation.ViewModel.Page
{
    /// <summary>
    ///     계정관리 페이지
    /// </summary>
    public class ManagementViewModel : ManagerViewModelBase
    {
        private ManagerType? _managerType;
        private int _selectedItemIndex;

        public ManagementPartnerViewModel Partner { get; }
        public ManagementOperatorViewModel Operator { get; }
        public ManagementAgentViewModel Agent { get; }
        public ManagementStoreViewModel Store { get; }

        public ManagerType? ManagerType
        {
            get => _managerType;
            set => SetProperty(ref _managerType, value);
        }

        /// <summary>
        ///     지점, 오퍼레이터, 기사, 상점 프로퍼티를 담고 있는 <see cref="ManagementViewModel" />
        /// </summary>
        /// <param name="userSettingsService"></param>
        /// <param name="partnerViewModel"></param>
        /// <param name="operatorViewModel"></param>
        /// <param name="agentViewModel"></param>
        /// <param name="storeViewModel"></param>
        public ManagementViewModel(IUserSettingsService userSettingsService, ManagementPartnerViewModel partnerViewModel, ManagementOperatorViewModel operatorViewModel,
            ManagementAgentViewModel agentViewModel, ManagementStoreViewModel storeViewModel)
        {
            // Copied from the current user before any tab index is set, because SelectedItemIndex
            // reads it through IsOperator to choose the label.
            ManagerType = userSettingsService.User.ManagerType;
            Partner = partnerViewModel;
            Operator = operatorViewModel;
            Agent = agentViewModel;
            Store = storeViewModel;
        }

        /// <summary>
        ///     빈 생성자. 디자이너에서만 사용.
        /// </summary>
        public ManagementViewModel()
        {
            if (IsInDesignMode)
            {
                // The field already defaults to 0, so SetProperty reports no change and no
                // analytics event is sent at design time.
                SelectedItemIndex = 0;
                ManagerType = global::ObleMex.Core.Domain.Enums.ManagerType.PARTNER;
                Partner = new ManagementPartnerViewModel();
                Operator = new ManagementOperatorViewModel();
                Agent = new ManagementAgentViewModel();
                Store = new ManagementStoreViewModel();
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        /// <summary>
        /// Compares the nullable ManagerType, so a null type counts as not OPERATOR and indexes map
        /// unshifted.
        /// </summary>
        private bool IsOperator => ManagerType == global::ObleMex.Core.Domain.Enums.ManagerType.OPERATOR;

        public int SelectedItemIndex
        {
            get => _selectedItemIndex;
            set
            {
                // A change to -1 is stored but not reported. For example, an OPERATOR selecting
                // index 0 is switched as 1 and sends the second label, while their index 3 becomes
                // 4, matches no case and sends nothing.
                if (SetProperty(ref _selectedItemIndex, value) && value > -1)
                    switch (IsOperator ? value + 1 : value)
                    {
                        case 0:
                            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_Tab, "지점"));
                            break;
                        case 1:
                            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_Tab, "오퍼레이터"));
                            break;
                        case 2:
                            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_Tab, "기사"));
                            break;
                        case 3:
                            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_Tab, "상점"));
                            break;
                    }
            }
        }
    }
}

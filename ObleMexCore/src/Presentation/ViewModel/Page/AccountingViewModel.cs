/*
 * Builds the accounting page's view model from injected tab view models and the signed-in user's
 * manager type, and reports tab switches to analytics. The partner and agent tabs are always
 * assigned. The personal extra charge tab is assigned and initialized only for PARTNER users, so
 * for any other type PersonalCharge stays null. Tab changes go out as AnalyticsSendEventMessage
 * through the default WeakReferenceMessenger, with one fixed label for each tab index.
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
    ///     정산 페이지
    /// </summary>
    public class AccountingViewModel : ManagerViewModelBase
    {
        private ManagerType? _managerType;
        private int _selectedItemIndex;
        private AccountingPartnerViewModel _partner;
        private AccountingAgentViewModel _agent;
        private AccountingPersonalExtraChargeViewModel _personalCharge;

        public ManagerType? ManagerType
        {
            get => _managerType;
            set => SetProperty(ref _managerType, value);
        }

        public int SelectedItemIndex
        {
            get => _selectedItemIndex;
            set
            {
                // SetProperty returns false when the index is unchanged, so reselecting the same
                // tab sends nothing. Indexes other than 0, 1 and 2, such as -1, are stored but
                // send nothing.
                if (SetProperty(ref _selectedItemIndex, value))
                {
                    switch (value)
                    {
                        case 0:
                            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Accounting_Tab, "지점"));
                            break;
                        case 1:
                            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Accounting_Tab, "기사"));
                            break;
                        case 2:
                            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Accounting_Tab, "개인할증누적금"));
                            break;
                    }
                }
            }
        }

        public AccountingPartnerViewModel Partner
        {
            get => _partner;
            set => SetProperty(ref _partner, value);
        }

        public AccountingAgentViewModel Agent
        {
            get => _agent;
            set => SetProperty(ref _agent, value);
        }

        public AccountingPersonalExtraChargeViewModel PersonalCharge
        {
            get => _personalCharge;
            set => SetProperty(ref _personalCharge, value);
        }

        public AccountingViewModel(IUserSettingsService userSettingsService, AccountingPartnerViewModel partnerViewModel, AccountingAgentViewModel agentViewModel, AccountingPersonalExtraChargeViewModel extraChargeViewModel)
        {
            Partner = partnerViewModel;
            Agent = agentViewModel;
            ManagerType = userSettingsService.User.ManagerType;
            // Only PARTNER users get the personal extra charge tab. Initialize fills its cargo
            // owner list, and it runs here once, right after the assignment.
            if (ManagerType == global::ObleMex.Core.Domain.Enums.ManagerType.PARTNER)
            {
                PersonalCharge = extraChargeViewModel;
                PersonalCharge.Initialize();
            }
        }

        /// <summary>
        ///     빈 생성자. 디자이너에서만 사용.
        /// </summary>
        public AccountingViewModel()
        {
            // Outside the designer this constructor throws DesignTimeConstructorException, so
            // runtime code must use the injected constructor. The designer gets empty sub-views
            // and a PARTNER type, so all three tabs have content.
            if (IsInDesignMode)
            {
                Partner = new AccountingPartnerViewModel();
                Agent = new AccountingAgentViewModel();
                PersonalCharge = new AccountingPersonalExtraChargeViewModel();
                ManagerType = global::ObleMex.Core.Domain.Enums.ManagerType.PARTNER;
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }
    }
}

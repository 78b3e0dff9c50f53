/*
 * Lists agents page by page and routes to agent detail, agent registration and Mcash pages. A
 * search builds an AgentFilter from the employment status, one keyword field chosen by the
 * search-option index, the page fields and a multi-partner option taken from the monitoring
 * filter. It sends an analytics event and replaces AgentList, while scroll-to-end appends the next
 * page. Messages sent through WeakReferenceMessenger with this class's name as token start a new
 * search when a popup closes and swap in an updated Agent. Several commands are enabled according
 * to SelectedAgent or the manager type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using Resources = ObleMex.Core.Properties.Resources;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class ManagementAgentViewModel : ManagerViewModelBase
    {
        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        
        /// <summary>
        /// Paging state shared by a new search and by scroll-to-end loading, passed by reference to
        /// MethodHelper.VerifyPage and overwritten from each successful response.
        /// </summary>
        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;
        
        private Agent? _selectedAgent;
        private EnumItem<EmploymentStatus?>? _selectedEmploymentStatus;
        
        /// <summary>
        /// Labels for the search-option picker; the index of the chosen label decides which
        /// AgentFilter field gets the keyword.
        /// </summary>
        private List<string>? _searchOptionList;
        private int _selectedSearchOptionIndex;
        private string? _searchKeyword;
        
        public ObservableCollection<Agent> AgentList { get; } = new();

        /// <summary>
        /// Read once from the signed-in user in the constructor and never updated afterwards.
        /// </summary>
        public ManagerType? UserType { get; }

        /// <summary>
        /// True for every manager type except OPERATOR, including a null type, because the `is not`
        /// pattern treats null as not matching.
        /// </summary>
        public bool CanAccessMcashAdjustment { get; }
        
        public MultiPartnerMonitoringFilter? MultiMonitoringFilter { get; }

        /// <summary>
        /// ADMIN is always in multi-partner mode; for other types the filter decides, so the filter
        /// must then be non-null.
        /// </summary>
        public bool IsMultiPartnerMode =>
            UserType == ManagerType.ADMIN || MultiMonitoringFilter!.IsUsedMultiPartnerMonitoring;
        
        public Agent? SelectedAgent
        {
            get => _selectedAgent;
            set
            {
                // Only an actual change calls CommandHelper.NotifyCanExecuteChanged; the
                // unshared-stores and Mcash-history commands read SelectedAgent in CanExecute
                // rather than their parameter.
                if (SetProperty(ref _selectedAgent, value)) CommandHelper.NotifyCanExecuteChanged(this);
            }
        }
        
        public EnumHashSet<EmploymentStatus?> EmploymentStatuses { get; }
        
        public EnumItem<EmploymentStatus?>? SelectedEmploymentStatus
        {
            get => _selectedEmploymentStatus;
            set => SetProperty(ref _selectedEmploymentStatus, value);
        }
        
        public List<string>? SearchOptionList
        {
            get => _searchOptionList;
            set => SetProperty(ref _searchOptionList, value);
        }

        public int SelectedSearchOptionIndex
        {
            get => _selectedSearchOptionIndex;
            set => SetProperty(ref _selectedSearchOptionIndex, value);
        }

        public string? SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }
        
        private ICommand? _searchAgentCommand;
        public ICommand SearchAgentCommand => _searchAgentCommand ?? (_searchAgentCommand = new RelayCommand(SearchAgent));

        private ICommand? _scrollToEndCommand;
        public ICommand ScrollToEndCommand => _scrollToEndCommand ?? (_scrollToEndCommand =
            new RelayCommand(() => SearchAgent(false)));

        private ICommand? _addAgentCommand;
        public ICommand AddAgentCommand => _addAgentCommand ?? (_addAgentCommand = 
            new RelayCommand(NavigateAgentAddition));
        
        private ICommand? _addMcashAdjustmentCommand;
        /// <summary>
        /// Manual Mcash registration is enabled only for PARTNER managers, a narrower rule than
        /// CanAccessMcashAdjustment.
        /// </summary>
        public ICommand AddMcashAdjustmentCommand => _addMcashAdjustmentCommand ?? (_addMcashAdjustmentCommand =
            new RelayCommand(NavigateMcashNewAdjustment, () => UserType == ManagerType.PARTNER));
        
        private ICommand? _navigateBasicInfoCommand;
        public ICommand NavigateBasicInfoCommand => _navigateBasicInfoCommand ?? (_navigateBasicInfoCommand = 
            new RelayCommand<Agent>(agent => NavigateAgentManagement(agent, AgentManagementPart.Basic)));

        private ICommand? _navigateUnsharedStoresCommand;
        /// <summary>
        /// Enabled unless the selected agent's partner has IsAiDispatchEnabled set to true; a null
        /// agent or partner leaves it enabled.
        /// </summary>
        public ICommand NavigateUnsharedStoresCommand => _navigateUnsharedStoresCommand ?? (_navigateUnsharedStoresCommand = 
            new RelayCommand<Agent>(agent => NavigateAgentManagement(agent, AgentManagementPart.UnsharedStores), 
                agent => SelectedAgent?.Partner?.IsAiDispatchEnabled != true));
        
        private ICommand? _mcashHistoryCommand;
        /// <summary>
        /// Enablement is decided by MethodHelper.CanAccessFee for the selected agent's partner id,
        /// which may be null.
        /// </summary>
        public ICommand McashHistoryCommand => _mcashHistoryCommand ?? (_mcashHistoryCommand =
            new RelayCommand<Agent>(NavigateMcashHistory, _ => MethodHelper.CanAccessFee(SelectedAgent?.Partner?.Id)));
        
        private ICommand? _mcashAdjustmentCommand;
        public ICommand McashAdjustmentCommand => _mcashAdjustmentCommand ?? (_mcashAdjustmentCommand = 
            new RelayCommand<Agent>(NavigateMcashAdjustmentSchedulers, _ => CanAccessMcashAdjustment));

        public ManagementAgentViewModel(IPartnerService partnerService, IUserSettingsService userSettingsService,
            INavigationService navigationService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            
            UserType = _userSettingsService.User.ManagerType;
            CanAccessMcashAdjustment = UserType is not ManagerType.OPERATOR;
            
            // The default item holds a null status; it is preselected, and its Value goes into
            // AgentFilter.EmploymentStatus unchanged.
            EmploymentStatuses = EnumHashSet<EmploymentStatus?>.CreateWithDefault(null);
            SelectedEmploymentStatus = EmploymentStatuses.Default;

            // Order matters: SearchAgent maps indices 1 to 4 to the user id, agent name, agent
            // number and phone filters, and index 0 sends no keyword at all.
            SearchOptionList = new List<string>
            {
                Resources.not_selected, // 0
                Resources.id, // 1
                Resources.agent_activity_name, // 2
                Resources.agent_number, // 3
                Resources.phone_number // 4
            };

            // ViewModel 통신
            WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, nameof(ManagementAgentViewModel), (_, m) =>
            {
                // Closing a popup runs the full search again with a cleared list, including the
                // analytics event.
                if (m.Type == ViewModelMessageType.ClosePopup) SearchAgent();
            });
            
            // ViewModel 변경 메시지
            WeakReferenceMessenger.Default.Register<Agent, string>(this, nameof(ManagementAgentViewModel),
                (_, m) =>
                {
                    // An Agent message carries an edited agent, which ReplaceAgent swaps in by Id.
                    ReplaceAgent(m);
                });

            // Built last, with the AllSelected initialization mode, and read by IsMultiPartnerMode
            // and each search.
            MultiMonitoringFilter = MethodHelper.CreateMultiPartnerMonitoringFilter(
                _userSettingsService, MultiPartnerInitializationMode.AllSelected, true);
        }

        public ManagementAgentViewModel()
        {
            // Designer-only sample data: ten agents whose EmploymentStatus cycles through enum
            // values 0, 1 and 2; outside design mode the constructor throws.
            if (IsInDesignMode)
            {
                for (var i = 0; i < 10; i++)
                {
                    AgentList.Add(new Agent
                    {
                        Name = "홍길동",
                        Number = "A0000A",
                        User = new User
                        {
                            Name = "홍길동",
                            UserId = "ID" + i
                        },
                        Partner = new Partner
                        {
                            Name = "샘플지점"
                        },
                        JoinedAt = DateTime.Now,
                        EmploymentStatus = (EmploymentStatus)(i % 3)
                    });
                }

                UserType = ManagerType.PARTNER;
                
                EmploymentStatuses = EnumHashSet<EmploymentStatus?>.CreateWithDefault(null);
                SelectedEmploymentStatus = EmploymentStatuses.Default;

                SearchOptionList = new List<string>
                {
                    Resources.not_selected, // 0
                    Resources.id, // 1
                    Resources.agent_activity_name, // 2
                    Resources.agent_number, // 3
                    Resources.phone_number // 4
                };

                SearchKeyword = "홍길동";
            }
            else throw new DesignTimeConstructorException();
        }
        
        /// <summary>
        /// 기사 리스트 초기 조회 및 검색
        /// </summary>
        private void SearchAgent()
        {
            // The analytics label joins the selected status item's text and the chosen option's
            // label with a comma; SelectedSearchOptionIndex must be a valid index into the five
            // labels.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_AgentSearched,
                $"{SelectedEmploymentStatus}," + $"{SearchOptionList![SelectedSearchOptionIndex]}", null, 0));
            
            // Unlike scroll-to-end, a search started by the user clears the list.
            SearchAgent(true);
        }

        /// <summary>
        /// 기사 리스트 응답 후 리스트 변경
        /// </summary>
        private async void SearchAgent(bool clear)
        {
            // VerifyPage receives clear and the paging fields by reference and can stop the call
            // before Loading is shown; the page index it leaves is the one requested.
            if (MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear, 0) == false) return;
            Loading(true);

            // Blank or whitespace-only keywords become null, so with option 3 and a keyword of
            // spaces, AgentNumber is null and no keyword filter is sent.
            var keyword = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword;
            
            // SelectedEmploymentStatus is dereferenced without a check; the constructor sets it to
            // the default item. The current partner id goes both into PartnerId and into
            // CreateMultiPartnerMonitoringOption.
            var filter = new AgentFilter
            {
                EmploymentStatus = SelectedEmploymentStatus!.Value,
                PartnerId = _userSettingsService.User.CurrentPartner?.Id,
                Username = SelectedSearchOptionIndex == 1 ? keyword : null,
                AgentName = SelectedSearchOptionIndex == 2 ? keyword : null,
                AgentNumber = SelectedSearchOptionIndex == 3 ? keyword : null,
                AgentPhone = SelectedSearchOptionIndex == 4 ? keyword : null,
                Page = _pageIndex,
                Size = DefaultPageSize,
                MultiPartnerMonitoringOption = MethodHelper.CreateMultiPartnerMonitoringOption(
                    MultiMonitoringFilter, _userSettingsService.User.CurrentPartner?.Id)
            };

            // Clearing happens after the filter is built and before the request, so a new search
            // shows an empty list while loading.
            if (clear) AgentList.Clear();
            var response = await _partnerService.FindAgentsAsync(filter);
            // A failed response shows no message here and leaves paging and items unchanged; a
            // null Items list adds nothing.
            if (response.IsSuccess)
            {
                _pageCount = response.Data.TotalPages;
                _totalItemCount = response.Data.TotalItems;
                response.Data.Items?.ForEach(agent => { AgentList.Add(agent); });
            }
            
            Loading(false);
        }
        
        /// <summary>
        /// 기사 변경 적용
        /// </summary>
        private void ReplaceAgent(Agent agent)
        {
            // Matching is by Id only, and an agent that is not in the loaded list is ignored.
            var target = AgentList.FirstOrDefault(o => o.Id == agent.Id);
            if (target == null) return;

            var index = AgentList.IndexOf(target);
            if (index == -1) return;

            // Assigning through the indexer replaces the item in place, so ObservableCollection
            // raises a Replace change and the row keeps its position.
            AgentList[index] = agent;
        }

        /// <summary>
        /// 기사 등록
        /// </summary>
        private void NavigateAgentAddition()
        {
            _navigationService.NavigateTo(ViewModelType.AgentAddition);
        }

        /// <summary>
        /// Mcash 수기 등록
        /// </summary>
        private void NavigateMcashNewAdjustment()
        {
            // Opens the manual adjustment page with the agent applicant type and a fixed label
            // string; no agent is passed.
            _navigationService.NavigateTo(ViewModelType.McashAdjustment, McashApplicantType.Agent, "관리_기사");
        }

        /// <summary>
        /// 기사 정보
        /// </summary>
        private void NavigateAgentManagement(Agent agent, AgentManagementPart part)
        {
            // Records which part was opened (Basic or UnsharedStores) in analytics before
            // navigating.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_AgentManagement,
                $"{part.ToString()}", null, 0));
            _navigationService.NavigateTo(ViewModelType.AgentManagement, part, agent);
        }

        /// <summary>
        /// Mcash 내역
        /// </summary>
        private void NavigateMcashHistory(Agent agent)
        {
            // Both Mcash pages receive the agent from the command parameter, while their
            // enablement checks look at SelectedAgent or the manager type.
            _navigationService.NavigateTo(ViewModelType.McashHistory, agent);
        }
        
        /// <summary>
        /// Mcash 조정 이력
        /// </summary>
        private void NavigateMcashAdjustmentSchedulers(Agent agent)
        {
            _navigationService.NavigateTo(ViewModelType.McashAdjustmentSchedulers, agent);
        }
    }
}

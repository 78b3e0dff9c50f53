/*
 * Lists operators for the manager screen and picks how rows are fetched from the user's role. A
 * search command clears OperatorList and refills it from the first page. The scroll-to-end command
 * appends the next page, using page counters kept on this instance. An operator account without
 * multi-partner monitoring sees only its own record, loaded by id. A ClosePopup message sent with
 * this class's name as token reruns the search. The new-operator and row-select commands both open
 * the operator management view, and the row command also passes the chosen operator.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class ManagementOperatorViewModel : ManagerViewModelBase
    {
        #region Properties
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ManagementOperatorViewModel));

        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;

        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;

        /// <summary>
        /// Paging state passed by ref to MethodHelper.VerifyPage and refreshed from each successful
        /// list response. GetOperatorDetail never reads or changes it.
        /// </summary>
        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;

        private ObservableCollection<Operator> _operatorList;

        private List<string> _searchOptionList;//검색 옵션
        private int _selectedSearchOptionIndex;//검색 옵션 Index
        private string _searchKeyword;//검색 키워드

        private ICommand _searchOperatorCommand;
        private ICommand _scrollToEndCommand;
        private ICommand _newOperatorCommand;
        private ICommand _selectedOperatorCommand;
        public MultiPartnerMonitoringFilter MultiMonitoringFilter { get; }

        /// <summary>
        /// True for admins whatever the filter says; for every other manager type it follows
        /// whether the multi-partner monitoring filter is in use.
        /// </summary>
        public bool IsMultiPartnerMode => _userSettingsService.User.ManagerType is ManagerType.ADMIN || this.MultiMonitoringFilter.IsUsedMultiPartnerMonitoring;

        public ObservableCollection<Operator> OperatorList => _operatorList ?? (_operatorList = new ObservableCollection<Operator>());

        public List<string> SearchOptionList
        {
            get => _searchOptionList;
            set => SetProperty(ref _searchOptionList, value);
        }
        /// <summary>
        /// Index 0 (not selected) sends no keyword filter. Indexes 1, 2 and 3 route the keyword
        /// into Username, Name and OperatorNumber in GetOperators.
        /// </summary>
        public int SelectedSearchOptionIndex
        {
            get => _selectedSearchOptionIndex;
            set => SetProperty(ref _selectedSearchOptionIndex, value);
        }
        public string SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }

        public ICommand SearchOperatorCommand => _searchOperatorCommand ??= new RelayCommand(this.SearchOperator);
        /// <summary>
        /// Appends the next page without clearing, and without the analytics event that a
        /// user-started search sends.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ??= new RelayCommand(() => this.SearchOperator(false));
        public ICommand NewOperatorCommand => _newOperatorCommand ??= new RelayCommand(NavigateNewOperator);
        public ICommand SelectedOperatorCommand => _selectedOperatorCommand ??= new RelayCommand<Operator>(NavigateOperatorDetail);
        #endregion

        #region 생성자
        public ManagementOperatorViewModel(IPartnerService partnerService, IUserSettingsService userSettingsService,
            INavigationService navigationService, IAlertService alertService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;

            _navigationService = navigationService;
            _alertService = alertService;

            //검색옵션 초기화
            SearchOptionList = new List<string> { Resources.not_selected, Resources.id, Resources.operator_name, Resources.operator_number };


            // Only messages sent with this class name as token reach the handler. It goes through
            // SearchOperator(), so a popup close also logs a search event and reloads from the
            // first page.
            WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, nameof(ManagementOperatorViewModel), (r, m) =>
            {
                if (m.Type == ViewModelMessageType.ClosePopup) //매니저 팝업이 닫혔을 때, 데이터 재처리
                {
                    this.SearchOperator();
                }
            });

            // Created with every partner selected. IsMultiPartnerMode and SearchOperator read this
            // filter to choose between the full list and the single-record view.
            this.MultiMonitoringFilter = ObleMex.Core.Presentation.Helper.MethodHelper.CreateMultiPartnerMonitoringFilter(_userSettingsService, MultiPartnerInitializationMode.AllSelected, true);
        }

        /// <summary>
        /// Design-time constructor that adds ten sample rows whose EmploymentStatus cycles through
        /// the values 0, 1 and 2. Outside design mode it throws.
        /// </summary>
        public ManagementOperatorViewModel()
        {
            if (IsInDesignMode)
            {
                for (int i = 0; i < 10; i++)
                    OperatorList.Add(new Operator
                    {
                        Partner = new Partner{ Name = "샘플지점" },
                        User = new User { Name = "홍길동", UserId ="ID"+i.ToString() },
                        OperatorNumber = "A000A000A",
                        JoinedAt = DateTime.Now,
                        EmploymentStatus = (EmploymentStatus)(i%3)
                    });

                //검색옵션 초기화
                SearchOptionList = new List<string> { Resources.not_selected, Resources.id, Resources.operator_name, Resources.operator_number };
                SelectedSearchOptionIndex = 1;
                SearchKeyword = "홍길동";
            }
            else
                throw new ObleMex.Core.Presentation.Exceptions.DesignTimeConstructorException();
        }
        #endregion

        private void SearchOperator()
        {
            // The event carries the label of the chosen search option, e.g. the operator-name
            // label when index 2 is selected.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_OperatorSearched, SearchOptionList[SelectedSearchOptionIndex]));
            this.SearchOperator(true);
        }

        /// <summary>
        /// async void, so the commands cannot await it. An operator without multi-partner
        /// monitoring gets only its own record and ignores both clear and paging. Every other case
        /// goes to the paged list.
        /// </summary>
        private async void SearchOperator(bool clear)
        {
            if (_userSettingsService.User.ManagerType is ManagerType.OPERATOR && this.MultiMonitoringFilter.IsUsedMultiPartnerMonitoring == false)
            {
                await this.GetOperatorDetail();
            }
            else
            {
                await this.GetOperators(clear);
            }
        }


        /// <summary>
        /// Clears the list before the request, so old rows disappear while loading. On failure the
        /// list stays empty.
        /// </summary>
        private async Task GetOperatorDetail()
        {
            Loading(true);

            OperatorList.Clear();

            var result = await _partnerService.GetOperatorDetailAsync(_userSettingsService.User.Operator.Id);

            if(result.IsSuccess)
                OperatorList.Add(result.Data);

            Loading(false);
        }

        /// <summary>
        /// When VerifyPage rejects the request, the method returns before the loading indicator is
        /// shown, and the list stays as it is.
        /// </summary>
        private async Task GetOperators(bool clear)
        {
            if (!MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear))
                return;

            Loading(true);

            // An empty or whitespace-only keyword becomes null, so no field filter is sent.
            string search = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword;

            // At most one of Username, Name and OperatorNumber carries the keyword; with index 0
            // none does. That gives a page limited only by partner and monitoring option.
            var filter = new OperatorFilter
            {
                Username = SelectedSearchOptionIndex == 1 ? search : null,
                Name = SelectedSearchOptionIndex == 2 ? search : null,
                OperatorNumber = SelectedSearchOptionIndex == 3 ? search : null,
                Page = _pageIndex,
                Size = DefaultPageSize,
                MultiPartnerMonitoringOption = ObleMex.Core.Presentation.Helper.MethodHelper.CreateMultiPartnerMonitoringOption(this.MultiMonitoringFilter, _userSettingsService.User.CurrentPartner?.Id),
                PartnerId = _userSettingsService.User.CurrentPartner?.Id,
            };

            // Only a fresh search clears the list. Scroll loads keep the existing rows and add the
            // new page after them.
            if(clear)
              OperatorList.Clear();
            var result = await _partnerService.FindOperatorsAsync(filter);
            if (result.IsSuccess)
            {
                // Totals change only on success, so a failed request leaves the previous counts
                // for the next VerifyPage check.
                _pageCount = result.Data.TotalPages;
                _totalItemCount = result.Data.TotalItems;
                // A null Items collection adds nothing, but the totals above are still taken from
                // the response.
                result.Data.Items?.ForEach(op =>
                {
                    OperatorList.Add(op);
                });
            }

            // Runs whether or not the request succeeded.
            Loading(false);
        }

        private void NavigateNewOperator()
        {
            _navigationService.NavigateTo(ViewModelType.OperatorManagement);
        }

        /// <summary>
        /// Opens the same target view as NavigateNewOperator and differs only by passing the
        /// selected operator as a parameter.
        /// </summary>
        private void NavigateOperatorDetail(Operator @operator)
        {
            _navigationService.NavigateTo(ViewModelType.OperatorManagement, @operator);
        }
    }
}

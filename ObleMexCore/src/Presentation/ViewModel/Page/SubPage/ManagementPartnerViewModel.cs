/*
 * View model for the partner management list. It searches partners, fills PartnerList page by page
 * and navigates to partner detail and mcash screens. SearchPartner is the entry point:
 * PARTNER-type managers load details for the partners chosen in the multi-partner filter, and
 * others run a paged search built from the location and keyword. Both paths end in SetResponse,
 * which records paging totals and appends results. A ClosePopup ViewModelMessage sent with this
 * class's name as token reruns the search. _pageCount, _pageIndex and _totalItemCount are shared
 * by GetPartners, MethodHelper.VerifyPage and SetResponse.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message; using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class ManagementPartnerViewModel : ManagerViewModelBase
    {
        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Paging state: VerifyPage updates count and index by reference, and SetResponse refreshes
        /// count and total from each successful response.
        /// </summary>
        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;

        #region - Data List -

        /// <summary>
        /// Results are appended page after page; the list is cleared only when a new search starts.
        /// </summary>
        public ObservableCollection<Partner> PartnerList { get; } = new ObservableCollection<Partner>();

        #endregion

        #region - Viewer Variables -

        public MultiPartnerMonitoringFilter MultiMonitoringFilter { get; }

        private Partner _selectedPartner;
        public Partner SelectedPartner
        {
            get => _selectedPartner;
            set
            {
                // On change, command availability is re-evaluated because McashHistoryCommand's
                // condition reads SelectedPartner.
                if (SetProperty(ref _selectedPartner, value))
                {
                    // NotifyCanExecuteChanged
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        private string _searchLocation;
        public string SearchLocation
        {
            get => _searchLocation;
            set => SetProperty(ref _searchLocation, value);
        }

        private List<string> _searchOptionList;
        public List<string> SearchOptionList
        {
            get => _searchOptionList;
            set => SetProperty(ref _searchOptionList, value);
        }

        /// <summary>
        /// Index into SearchOptionList: 0 none, 1 id, 2 partner name, 3 phone, 4 CEO; GetPartners
        /// maps the keyword by this index.
        /// </summary>
        private int _selectedSearchOptionIndex;
        public int SelectedSearchOptionIndex
        {
            get => _selectedSearchOptionIndex;
            set => SetProperty(ref _selectedSearchOptionIndex, value);
        }

        private string _searchKeyword;
        public string SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }

        #endregion

        #region - Commands -


        private ICommand _searchPartnerCommand;
        public ICommand SearchPartnerCommand => _searchPartnerCommand ?? (_searchPartnerCommand = new RelayCommand(SearchPartner));

        private ICommand _scrollToEndCommand;
        /// <summary>
        /// Reaching the end of the list requests the next page without clearing the current rows.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ?? (_scrollToEndCommand = new RelayCommand(() => 
        { GetPartners(false); }));

        private ICommand _selectedPartnerCommand;
        public ICommand SelectedPartnerCommand => _selectedPartnerCommand ?? (_selectedPartnerCommand = new RelayCommand<Partner>(NavigatePartnerDetail));
        
        private ICommand _mcashHistoryCommand;
        /// <summary>
        /// The can-execute check uses SelectedPartner, not the command parameter.
        /// </summary>
        public ICommand McashHistoryCommand => _mcashHistoryCommand ?? (_mcashHistoryCommand = new RelayCommand<Partner>(NavigateMcashHistory, _ => MethodHelper.IsCurrentPartnerOrAdmin(SelectedPartner?.Id)));
        
        private ICommand _mcashAdjustmentCommand;
        public ICommand McashAdjustmentCommand => _mcashAdjustmentCommand ?? (_mcashAdjustmentCommand = new RelayCommand<Partner>(NavigateMcashAdjustment));
        
        private ICommand _addMcashAdjustmentCommand;
        /// <summary>
        /// Available only while multi-partner monitoring is in use.
        /// </summary>
        public ICommand AddMcashAdjustmentCommand => _addMcashAdjustmentCommand ?? (_addMcashAdjustmentCommand = new RelayCommand(NavigateMcashNewAdjustment , () => MultiMonitoringFilter.IsUsedMultiPartnerMonitoring));

        #endregion

        #region - Constructor -

        public ManagementPartnerViewModel(IPartnerService partnerService, IUserSettingsService userSettingsService, INavigationService navigationService, IApiErrorService apiErrorService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _apiErrorService = apiErrorService;

            // The order here must match the index mapping in GetPartners.
            SearchOptionList = new List<string>
            {
                Resources.not_selected,
                Resources.id,
                Resources.partner_name,
                Resources.phone_number,
                Resources.ceo
            };

            // The registration is weak and token-bound: only messages sent with the token
            // "ManagementPartnerViewModel" arrive, and of those only ClosePopup triggers a new
            // search.
            WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, nameof(ManagementPartnerViewModel), (r, m) =>
            {
                if (m.Type == ViewModelMessageType.ClosePopup)
                {
                    SearchPartner();
                }
            }); 

            // The filter starts with all partners selected, which GetPartnerDetail uses for the
            // ids it requests.
            MultiMonitoringFilter = MethodHelper.CreateMultiPartnerMonitoringFilter(_userSettingsService, MultiPartnerInitializationMode.AllSelected, true);
        }

        /// <summary>
        /// Designer-only constructor: in design mode it fills sample rows and search values, and
        /// otherwise it throws DesignTimeConstructorException.
        /// </summary>
        public ManagementPartnerViewModel()
        {
            if (IsInDesignMode)
            {
                for (int i = 0; i < 10; i++)
                {
                    PartnerList.Add(new Partner
                    {
                        Name = $"지점{i}",
                        User = new User { UserId = $"ID{i}" },
                        Contact = new Contact { PhoneNumber1 = "0101231234" },
                        Enterprise = new Enterprise { CeoName = "김대표" },
                        CreatedAt = DateTime.Now,
                        Address = new Address()
                        {
                            CityDo = "서울특별시",
                            GuGun = "강남구",
                            EupMyunDong = "대치동",
                        }
                    });
                }
                SearchLocation = "삼성동";
                SearchOptionList = new List<string> { "선택없음", "지점명", "전화번호", "지점장" };
                SelectedSearchOptionIndex = 0;
                SearchKeyword = "지점";
                MultiMonitoringFilter = new MultiPartnerMonitoringFilter(null, true, MultiPartnerInitializationMode.AllSelected);
                return;
            }

            throw new DesignTimeConstructorException();
        }

        #endregion

        private void SearchPartner()
        {
            // The analytics event is sent on every search, whichever path follows.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_PartnerSearched));

            // PARTNER managers get detail data for their own partner and the filter's selected
            // ids, with no paging; other managers get the paged search from the first page.
            if (_userSettingsService.User.ManagerType == ManagerType.PARTNER)
            {
                GetPartnerDetail();
            }
            else
            {
                GetPartners(true);
            }
        }

        /// <summary>
        /// Async void, so SearchPartner returns before the list is filled; the list is cleared
        /// before the request goes out.
        /// </summary>
        private async void GetPartnerDetail()
        {
            Loading(true);
            PartnerList.Clear();

            var res = await _partnerService.GetMultiPartnersDetailAsync(_userSettingsService.User.Partner.Id, MultiMonitoringFilter.GetSelectedPartnerIds());
            SetResponse(res);

            Loading(false);
        }

        /// <summary>
        /// clear true starts a new search and false loads the next page. When VerifyPage returns
        /// false, nothing happens, not even the loading indicator.
        /// </summary>
        private async void GetPartners(bool clear)
        {
            if (!MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear)) return;

            Loading(true);
            // A blank keyword becomes null, and only the field chosen by the option index gets it,
            // e.g. index 3 with "010" sets only Phone, while index 0 sends no keyword at all.
            var keyword = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword;
            var filter = new PartnerFilter()
            {
                DongName = string.IsNullOrWhiteSpace(SearchLocation) ? null : SearchLocation,
                Username = SelectedSearchOptionIndex == 1 ? keyword : null,
                PartnerName = SelectedSearchOptionIndex == 2 ? keyword : null,
                Phone = SelectedSearchOptionIndex == 3 ? keyword : null,
                CeoName = SelectedSearchOptionIndex == 4 ? keyword : null,
                Page = _pageIndex,
                Size = DefaultPageSize
            };
            // Old rows are cleared after the filter is built and just before the request is
            // awaited.
            if (clear) PartnerList.Clear();

            var res = await _partnerService.FindPartnersAsync(filter);
            SetResponse(res);

            Loading(false);
        }

        /// <summary>
        /// On success it stores total pages and items and appends the items (a null Items list adds
        /// nothing); on failure it shows the error and leaves the paging state as it was.
        /// </summary>
        private void SetResponse(IApiResponse<ItemList<Partner>> res)
        {
            if (res.IsSuccess)
            {
                _pageCount = res.Data.TotalPages;
                _totalItemCount = res.Data.TotalItems;

                res.Data.Items?.ForEach(e => PartnerList.Add(e));
            }
            else
            {
                _apiErrorService.ShowMessage(res.Error);
            }
        }

        /// <summary>
        /// Each navigation passes the clicked partner as the target screen's parameter.
        /// </summary>
        private void NavigatePartnerDetail(Partner partner)
        {
            _navigationService.NavigateTo(ViewModelType.PartnerManagement, partner);
        }

        private void NavigateMcashHistory(Partner partner)
        {
            _navigationService.NavigateTo(ViewModelType.McashHistory, partner);
        }

        private void NavigateMcashAdjustment(Partner partner)
        {
            _navigationService.NavigateTo(ViewModelType.McashAdjustmentSchedulers, partner);
        }
        
        private void NavigateMcashNewAdjustment()
        {
            // Opens a new adjustment for applicant type Partner with a fixed string argument,
            // without using the selected partner.
            _navigationService.NavigateTo(ViewModelType.McashAdjustment, McashApplicantType.Partner, "관리_지점");
        }

    }

}

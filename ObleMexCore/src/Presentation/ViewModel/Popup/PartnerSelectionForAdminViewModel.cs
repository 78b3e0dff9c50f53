/*
 * Lets an administrator search partners by name and pick one. Results are shown in pages of 50 and
 * appended to Partners as more pages load. A new search resets the page counter and clears the
 * list; load-more requests the next page until the server reports no further pages. IsLoading
 * keeps searches and load-more requests from overlapping. Confirming sends the selected partner to
 * the calling view model through the messenger and removes the popup from navigation.
 */
using log4net;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// 관리자를 위한 지점 선택 팝업을 관리하는 ViewModel
    /// </summary>
    public class PartnerSelectionForAdminViewModel : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PartnerSelectionForAdminViewModel));

        private readonly IPartnerService _partnerService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Number of partners requested per page.
        /// </summary>
        private const int PageSize = 50;

        /// <summary>
        /// Index of the next page to request. It starts at 0 and advances after each successful
        /// load.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Starts true so the first load is always allowed. A search resets it to true; each
        /// successful response updates it.
        /// </summary>
        private bool _hasNext = true;
        private bool _isLoading;
        private string _searchKeyword;
        private Partner _selectedPartner;

        /// <summary>
        /// 로딩 여부를 설정하거나 가져옵니다.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// 검색어를 설정하거나 가져옵니다.
        /// </summary>
        public string SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }

        /// <summary>
        /// 지점정보 리스트를 설정하거나 가져옵니다.
        /// </summary>
        public ObservableCollection<Partner> Partners { get; } = new();

        /// <summary>
        /// 선택한 지점정보를 설정하거나 가져옵니다.
        /// </summary>
        public Partner SelectedPartner
        {
            get => _selectedPartner;
            set
            {
                // When the selection changes, command states are refreshed so SelectCommand
                // enables or disables along with it.
                if (SetProperty(ref _selectedPartner, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        #region Commands

        private ICommand _searchCommand;
        private ICommand _loadMoreCommand;
        private ICommand _selectCommand;
        private ICommand _cancelCommand;

        /// <summary>
        /// 지점 검색을 위한 Command 입니다.
        /// </summary>
        public ICommand SearchCommand
        {
            get => _searchCommand ??= new AsyncRelayCommand(SearchPartnersAsync);
        }

        /// <summary>
        /// 추가 데이터 로딩을 위한 Command
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get => _loadMoreCommand ??= new AsyncRelayCommand(LoadMorePartnersAsync);
        }

        /// <summary>
        /// 지점 선택 완료 Command 입니다.
        /// </summary>
        public ICommand SelectCommand
        {
            // Selection is allowed only while a partner is selected.
            get => _selectCommand ??= new RelayCommand
            (
                SelectPartner,
                () => SelectedPartner is not null
            );
        }

        /// <summary>
        /// 취소를 위한 Command 입니다.
        /// </summary>
        public ICommand CancelCommand
        {
            get => _cancelCommand ??= new RelayCommand(Cancel);
        }

        #endregion Commands

        /// <summary>
        /// <see cref="PartnerSelectionForAdminViewModel"/> 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="partnerService">지점 정보 서비스</param>
        /// <param name="navigationService">네비게이션 서비스</param>
        /// <param name="alertService">알림 표시 서비스</param>
        /// <param name="apiErrorService">API 에러 서비스</param>
        public PartnerSelectionForAdminViewModel(IPartnerService partnerService,
                                                 INavigationService navigationService,
                                                 IAlertService alertService,
                                                 IApiErrorService apiErrorService)
        {
            _partnerService = partnerService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
        }

        /// <summary>
        /// Desing 패턴을 지원하는 <see cref="PartnerSelectionForAdminViewModel"/> 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <exception cref="DesignTimeConstructorException">
        /// 런타임 환경에서 호출한 경우. DesignTime seesion 환경에서만 호출할 수 있도록 제한합니다.
        /// </exception>
        public PartnerSelectionForAdminViewModel()
        {
            // Builds ten sample partners for the designer and preselects the first. Outside design
            // mode it throws.
            if (IsInDesignMode is true)
            {
                for (int i = 0; i < 10; ++i)
                {
                    Partners.Add(new Partner()
                    {
                        Id = i,
                        Name = $"지점 {i}",
                        Enterprise = new Enterprise()
                        {
                            CeoName = $"홍길동{i}"
                        }
                    });
                }
                SearchKeyword = "지점";
                SelectedPartner = Partners[0];
            }
            else throw new DesignTimeConstructorException();
        }

        /// <summary>
        /// 초기 로딩 시 지점 리스트를 가져옵니다.
        /// </summary>
        protected override async void OnLoaded()
        {
            // Runs the base loaded logic first, then loads the first page with the current
            // keyword.
            base.OnLoaded();
            await SearchPartnersAsync();
        }

        /// <summary>
        /// 새로운 검색을 수행합니다.
        /// </summary>
        private async Task SearchPartnersAsync()
        {
            // A search started while another load is running is ignored, not queued.
            if (IsLoading) return;

            try
            {
                IsLoading = true;
                // Resets paging before loading, so the new results start at page 0 in an empty
                // list.
                _currentPage = 0;
                _hasNext = true;
                Partners.Clear();
                
                await LoadPartnersAsync();
            }
            catch (Exception ex)
            {
                _alertService.ShowError(ex);
                _logger.Error(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// 추가 데이터를 로드합니다.
        /// </summary>
        private async Task LoadMorePartnersAsync()
        {
            // Ignored while a load is already running or after the last page has been reached.
            if (IsLoading || !_hasNext) return;

            try
            {
                IsLoading = true;
                await LoadPartnersAsync();
            }
            catch (Exception ex)
            {
                _alertService.ShowError(ex);
                _logger.Error(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// 현재 페이지의 데이터를 로드합니다.
        /// </summary>
        private async Task LoadPartnersAsync()
        {
            // A blank or whitespace keyword is sent as a null PartnerName. Page and size come from
            // the paging state, for example page 2 with size 50 after two successful loads.
            var filter = new PartnerFilter
            {
                PartnerName = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword,
                Page = _currentPage,
                Size = PageSize
            };

            var response = await _partnerService.FindPartnersAsync(filter);

            // Items are appended, never replaced, so earlier pages stay in the list.
            if (response.IsSuccess)
            {
                if (response.Data?.Items != null)
                {
                    foreach (var partner in response.Data.Items)
                    {
                        Partners.Add(partner);
                    }
                }

                // A missing Data or HasNext value counts as no further pages, which stops
                // load-more.
                _hasNext = response.Data?.HasNext ?? false;
                // The page advances only after success. After a failed request, the next load asks
                // for the same page again.
                _currentPage++;
            }
            else
            {
                // Errors are shown without changing the page counter or the existing list.
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        /// <summary>
        /// 지점 선택을 완료하는 메서드
        /// </summary>
        private void SelectPartner()
        {
            // Guards against a null selection in case the command runs without its CanExecute
            // check.
            if (SelectedPartner is null) return;

            // The partner is sent with CallViewModelType's Name as the token, so only receivers
            // registered under that token get it. The popup is then removed.
            WeakReferenceMessenger.Default.Send(SelectedPartner, CallViewModelType.Name);
            _navigationService.Remove(this);
        }

        /// <summary>
        /// 취소하는 메서드
        /// </summary>
        private void Cancel()
        {
            // Closes without sending anything, so the caller receives no partner.
            _navigationService.Remove(this);
        }
    }
}

/*
 * Lists stores for a delivery request: OnLoaded runs the first search, ScrollToEndCommand appends
 * later pages, and choosing a store enables ApplyCommand, which navigates to the delivery request
 * view with that store's id. The paging state (PageCount, PageIndex, TotalItemCount),
 * MakeSearchParam and the services are inherited members; SearchStore reads and updates that
 * paging state through MethodHelper.VerifyPage before each request. IsLoading blocks both search
 * commands while a request is running. Each change to IsLoading or SelectedStore re-evaluates
 * command availability. The parameterless constructor fills sample stores in design mode and
 * throws otherwise.
 */
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// Popup that searches stores page by page and opens a delivery request for the chosen one.
    /// </summary>
    public class StoreDeliveryRequestTargetStoresViewModel : StoreSearchViewModelBase
    {
        /// <summary>
        /// Null until the user picks a row, and ApplyCommand stays disabled while it is null.
        /// </summary>
        private Store _selectedStore;
        private bool _isLoading = false;

        /// <summary>
        /// The setter re-evaluates commands only when the value actually changes, so ApplyCommand's
        /// availability follows the selection.
        /// </summary>
        public Store SelectedStore
        {
            get => _selectedStore;
            set
            {
                if (SetProperty(ref _selectedStore, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        /// <summary>
        /// Set true before each request and false after it, whatever the outcome.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (SetProperty(ref _isLoading, value))
                {
                    // Re-evaluates commands so search stays disabled while a request is running.
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        /// <summary>
        /// Bound result list that grows page by page. A clearing search empties it before the
        /// request, and scrolling appends the next page to what is already shown.
        /// </summary>
        public ObservableCollection<Store> SearchedStores { get; } = new ObservableCollection<Store>();

        private ICommand _searchCommand;
        /// <summary>
        /// A clearing search that starts again from the first page, disabled while a request is
        /// running.
        /// </summary>
        public ICommand SearchCommand => _searchCommand ?? (_searchCommand = new RelayCommand(
            async () => await SearchStore(true), () => !IsLoading));
            
        private ICommand _scrollToEndCommand;
        /// <summary>
        /// The inner IsLoading check also stops a scroll that arrives before can-execute has
        /// refreshed, so a second page fetch cannot start on top of one that is still running.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ?? (_scrollToEndCommand = new RelayCommand(
            async () => { if (!IsLoading) await SearchStore(false); }, () => !IsLoading));

        private ICommand _applyCommand;
        /// <summary>
        /// Runs NavigateToStoreDeliveryRequest, enabled only while a store is selected.
        /// </summary>
        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new RelayCommand(
            NavigateToStoreDeliveryRequest, () => SelectedStore is not null));

        public StoreDeliveryRequestTargetStoresViewModel(
            IStoreService storeService,
            IUserSettingsService userSettingsService,
            INavigationService navigationService,
            IApiErrorService apiErrorService) : base(storeService, userSettingsService, navigationService, apiErrorService)
        {
            // The search starts filtered to locally managed stores.
            SelectedManageType = new EnumItem<StoreManageType?>(StoreManageType.Local);
        }

        /// <summary>
        /// Design-time constructor: it builds no services and only fills sample data for the
        /// designer.
        /// </summary>
        public StoreDeliveryRequestTargetStoresViewModel()
        {
            if (IsInDesignMode)
            {
                // The designer uses the default manage type instead of the Local filter that the
                // runtime constructor sets.
                SelectedManageType = ManageTypes.Default;

                // Sample rows mix new and existing, Local and Corporate, and point and non-point
                // stores, so each row style shows in the designer.
                SearchedStores.Add(new Store()
                {
                    IsNew = true,
                    Name = "상점명",
                    ManageType = StoreManageType.Local,
                    Status = StoreStatus.Inactive,
                    OpeningDate = System.DateTime.Now,
                    Sido = "서울시",
                    Gugun = "중구",
                    Eupmyundong = "예시동",
                    Bunji = "100-1",
                    AddressDetail = "예시빌딩 1층",
                    PointBalance = 10000,
                    UsePoint = true
                });

                SearchedStores.Add(new Store()
                {
                    IsNew = false,
                    Name = "상점명2",
                    ManageType = StoreManageType.Corporate,
                    Status = StoreStatus.Inactive,
                    OpeningDate = System.DateTime.Now,
                    Sido = "서울시",
                    Gugun = "중구",
                    Eupmyundong = "예시동",
                    Bunji = "100-1",
                    AddressDetail = "예시빌딩 1층",
                    UsePoint = false
                });

                SearchedStores.Add(new Store()
                {
                    IsNew = true,
                    Name = "상점명",
                    ManageType = StoreManageType.Local,
                    Status = StoreStatus.Inactive,
                    OpeningDate = System.DateTime.Now,
                    Sido = "서울시",
                    Gugun = "중구",
                    Eupmyundong = "예시동",
                    Bunji = "100-1",
                    AddressDetail = "예시빌딩 1층",
                    PointBalance = 10000,
                    UsePoint = true
                });

                SearchedStores.Add(new Store()
                {
                    IsNew = false,
                    Name = "상점명2",
                    ManageType = StoreManageType.Corporate,
                    Status = StoreStatus.Inactive,
                    OpeningDate = System.DateTime.Now,
                    Sido = "서울시",
                    Gugun = "중구",
                    Eupmyundong = "예시동",
                    Bunji = "100-1",
                    AddressDetail = "예시빌딩 1층",
                    UsePoint = false
                });

                SearchedStores.Add(new Store()
                {
                    IsExcludedPartnerSubmitOrderStore = true,
                    Name = "상점명",
                    ManageType = StoreManageType.Local,
                    Status = StoreStatus.Inactive,
                    OpeningDate = System.DateTime.Now,
                    Sido = "서울시",
                    Gugun = "중구",
                    Eupmyundong = "예시동",
                    Bunji = "100-1",
                    AddressDetail = "예시빌딩 1층",
                    PointBalance = 10000,
                    UsePoint = true
                });

                SearchedStores.Add(new Store()
                {
                    IsNew = false,
                    Name = "상점명2",
                    ManageType = StoreManageType.Corporate,
                    Status = StoreStatus.Inactive,
                    OpeningDate = System.DateTime.Now,
                    Sido = "서울시",
                    Gugun = "중구",
                    Eupmyundong = "예시동",
                    Bunji = "100-1",
                    AddressDetail = "예시빌딩 1층",
                    UsePoint = false
                });
            }
            else
            {
                // At run time only the constructor that takes services may be used, so this one
                // throws.
                throw new DesignTimeConstructorException();
            }
        }

        protected override async void OnLoaded()
        {
            // The first page loads as soon as the popup appears.
            await SearchStore(true);
        }

        /// <summary>
        /// When clear is true, paging restarts from the first page and the list is emptied; when
        /// false, the next page is appended.
        /// </summary>
        private async Task SearchStore(bool clear)
        {
            // Returns without a request when no page is left or the page state does not allow one.
            if (!MethodHelper.VerifyPage(ref PageCount, ref PageIndex, TotalItemCount, clear))
                return;

            // Set before Clear, so both search commands are disabled before the list empties.
            IsLoading = true;

            // Cleared only after VerifyPage allows a request, so a blocked search leaves the old
            // results on screen.
            if (clear)
                SearchedStores.Clear();

            var response = await StoreService.FindStoresAsync(MakeSearchParam());

            if (response.IsSuccess)
            {
                // Totals from the latest response limit how far later scroll requests may page.
                PageCount = response.Data.TotalPages;
                TotalItemCount = response.Data.Total;

                // Adds the new stores after the existing ones, in the order the response gives
                // them.
                response.Data.Stores.ForEach(SearchedStores.Add);
            }
            else
            {
                // On error the totals are left unchanged, so later scroll requests still use the
                // bounds from the last successful page.
                ApiErrorService.ShowMessage(response.Error);
            }

            // Reset after success or error, so the search command is enabled again either way.
            IsLoading = false;
        }

        private void NavigateToStoreDeliveryRequest()
        {
            // Also checked here because the command's can-execute may be stale when it runs.
            if (SelectedStore is not null)
            {
                // Only the store's Id is passed as the navigation parameter, and this popup is not
                // removed here.
                NavigationService.NavigateTo(ViewModelType.StoreDeliveryRequest, SelectedStore.Id);
            }
        }
    }
}

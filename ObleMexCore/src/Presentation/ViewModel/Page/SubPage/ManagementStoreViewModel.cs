/*
 * Drives the store management list. Searches use the store service and search parameters from
 * StoreSearchViewModelBase, fill Stores page by page, and record the total and new-store counts.
 * Each loaded store gets a CanViewDetail flag from the user's store-check setting and partner.
 * That flag, read through SelectedStore, gates the three section commands, and on row activation
 * it decides between navigating and showing a permission error. While navigating to the store
 * management view, the view model briefly listens for a ClosePopup message and reloads the list if
 * one arrives.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;
using ObleMex.Core.Presentation.Service;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Infrastructure.Enums;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class ManagementStoreViewModel : StoreSearchViewModelBase
    {
        #region Properties
        private readonly IAlertService _alertService;

        /// <summary>
        /// Taken from each successful response's NewStoreCount, so a later page replaces the value
        /// rather than adding to it.
        /// </summary>
        private int _newStoreCount;
        public int NewStoreCount
        {
            get => _newStoreCount;
            set => SetProperty(ref _newStoreCount, value);
        }

        /// <summary>
        /// Copied from the user once in the constructor; nothing in this class refreshes it
        /// afterwards.
        /// </summary>
        private bool _currentPartnerUsePartnerSubmitOrder;
        public bool CurrentPartnerUsePartnerSubmitOrder
        {
            get => _currentPartnerUsePartnerSubmitOrder;
            set => SetProperty(ref _currentPartnerUsePartnerSubmitOrder, value);
        }

        #region 상점 목록
        private Store _selectedStore;
        public Store SelectedStore
        {
            get => _selectedStore;
            set
            {
                // Only a real change raises can-execute updates. The section commands need this
                // because their predicates read SelectedStore, not their Store parameter.
                if (SetProperty(ref _selectedStore, value))
                    CommandHelper.NotifyCanExecuteChanged(this);
            }
        }

        public ObservableCollection<Store> Stores { get; } = new ObservableCollection<Store>();
        #endregion

        #region Command
        private ICommand _searchStoreCommand;
        public ICommand SearchStoreCommand => _searchStoreCommand ??= new RelayCommand(SearchStore);

        private ICommand _navigateToStoreDetailsCommand;
        public ICommand NavigateToStoreDetailsCommand => _navigateToStoreDetailsCommand ??= new RelayCommand<Store>(this.NavigateToStoreDetails);

        private ICommand _navigateToStoreBasicCommand;
        /// <summary>
        /// Basic and Region need only CanViewDetail on the selected store. Pricing also needs the
        /// Local manage type, so a Corporate store with detail access still cannot open pricing.
        /// </summary>
        public ICommand NavigateToStoreBasicCommand => _navigateToStoreBasicCommand ??= new RelayCommand<Store>(store => NavigateToStoreManagement(store, StoreManagementPart.Basic),
               store => SelectedStore?.CanViewDetail == true);

        private ICommand _navigateToStorePricingCommand;
        public ICommand NavigateToStorePricingCommand => _navigateToStorePricingCommand ??= new RelayCommand<Store>(store => NavigateToStoreManagement(store, StoreManagementPart.Pricing),
            store => SelectedStore != null && SelectedStore.CanViewDetail && SelectedStore.ManageType == StoreManageType.Local);

        private ICommand _navigateToStoreRegionCommand;
        public ICommand NavigateToStoreRegionCommand => _navigateToStoreRegionCommand ??= new RelayCommand<Store>(store => NavigateToStoreManagement(store, StoreManagementPart.Region),
            store => SelectedStore?.CanViewDetail == true);

        private ICommand _scrollToEndCommand;
        /// <summary>
        /// Loads and appends the next page; scroll loads send no analytics event.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ??= new RelayCommand(() => SearchStore(false));
        #endregion
        #endregion

        #region Constructors

        public ManagementStoreViewModel(IStoreService storeService, IUserSettingsService userSettingsService,
            INavigationService navigationService, IAlertService alertService, IApiErrorService apiErrorService) :
            base(storeService, userSettingsService, navigationService, apiErrorService)
        {
            _alertService = alertService;
            CurrentPartnerUsePartnerSubmitOrder = userSettingsService.User.CurrentPartnerUsePartnerSubmitOrder;
        }

        /// <summary>
        /// Design-time constructor that adds one new Local store with points and one Corporate
        /// store without points. At run time it throws DesignTimeConstructorException.
        /// </summary>
        public ManagementStoreViewModel()
        {
            if (IsInDesignMode)
            {
                SelectedManageType = ManageTypes.Default;
                Stores.Add(new Store
                {
                    IsNew = true,
                    Name = "상점명",
                    ManageType = StoreManageType.Local,
                    Status = StoreStatus.Inactive,
                    OpeningDate = DateTime.Now,
                    Sido = "서울시",
                    Gugun = "강남구",
                    Eupmyundong = "삼성1동",
                    Bunji = "123-4",
                    AddressDetail = "샘플빌딩 1층",
                    PointBalance = 10000,
                    UsePoint = true,
                });
                Stores.Add(new Store
                {
                    IsNew = false,
                    Name = "상점명2",
                    ManageType = StoreManageType.Corporate,
                    Status = StoreStatus.Inactive,
                    OpeningDate = DateTime.Now,
                    Sido = "서울시",
                    Gugun = "강남구",
                    Eupmyundong = "삼성1동",
                    Bunji = "123-4",
                    AddressDetail = "샘플빌딩 1층",
                    UsePoint = false,
                });
            }
            else
                throw new DesignTimeConstructorException();
        }


        #endregion

        #region Methods

        private void SearchStore()
        {
            // The event label joins the manage type, the search option label and a new-store
            // marker. The marker is empty when IsNewStore is false, giving e.g. "Default, <option
            // label>, ".
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_StoreSearched, $"{SelectedManageType}, {SearchOptionList[SelectedSearchOptionIndex]}, {(IsNewStore ? "신규상점" : string.Empty)}"));
            this.SearchStore(true);
        }

        /// <summary>
        /// async void, so the search and scroll commands start it without awaiting it.
        /// </summary>
        private async void SearchStore(bool clear)
        {
            // Store pages start at 1. It returns false once all pages are loaded, so scroll-to-end
            // becomes a no-op.
            if (!MethodHelper.VerifyPage(ref PageCount, ref PageIndex, TotalItemCount, clear, 1))
                return;

            Loading(true);

            // Clearing before the await empties the list while the request is pending; scroll
            // loads skip this and append.
            if (clear)
                Stores.Clear();

            var response = await StoreService.FindStoresAsync(this.MakeSearchParam());

            if (response.IsSuccess)
            {
                PageCount = response.Data.TotalPages;
                TotalItemCount = response.Data.Total;
                NewStoreCount = response.Data.NewStoreCount;
                SetStores(response.Data.Stores);
            }
            else
            {
                // On failure the counters and list keep their earlier values, and the API error is
                // shown through the shared error service.
                this.ApiErrorService.ShowMessage(response.Error);
            }

            Loading(false);
        }

        /// <summary>
        /// Sets CanViewDetail for every store before adding it. It is false for all stores when the
        /// user's store check is off, and otherwise true only when IsCurrentPartnerOrAdmin accepts
        /// the store's partner.
        /// </summary>
        private void SetStores(IEnumerable<Store> stores)
        {
            stores.ForEach(store =>
            {
                store.CanViewDetail = UserSettingsService.User.IsStoreCheckEnabled && MethodHelper.IsCurrentPartnerOrAdmin(store.PartnerId);
                Stores.Add(store);
            });
        }

        /// <summary>
        /// Used for row activation and ignores SelectedStore. An allowed store opens at the Basic
        /// section; any other store shows why it cannot be opened.
        /// </summary>
        private void NavigateToStoreDetails(Store store)
        {
            if (store.CanViewDetail)
            {
                this.NavigateToStoreManagement(store, StoreManagementPart.Basic);
            }
            else
            {
                this.ShowDetailErrorMessage(store);
            }
        }

        private void NavigateToStoreManagement(Store store, StoreManagementPart part)
        {
            // The handler lives only until the Unregister call after NavigateTo returns, so only a
            // ClosePopup sent during navigation starts a fresh search. Unregistering also lets the
            // next navigation register again, because WeakReferenceMessenger rejects a second
            // registration for the same recipient, message type and token.
            WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, nameof(ManagementStoreViewModel), (r, m) =>
            {
                if (m.Type == ViewModelMessageType.ClosePopup)
                    SearchStore(true);
            });
            // Passes the store, its manage type and the section to open.
            NavigationService.NavigateTo(ViewModelType.StoreManagement, store, store.ManageType, part);
            WeakReferenceMessenger.Default.Unregister<ViewModelMessage, string>(this, nameof(ManagementStoreViewModel));
        }
        #endregion

        #region Error Message

        /// <summary>
        /// Checks go from the broadest cause to the narrowest, so a user-level lack of permission
        /// wins over a partner mismatch. If neither check matches, no message is shown.
        /// </summary>
        private void ShowDetailErrorMessage(Store store)
        {
            var user = UserSettingsService.User;

            // Operators get the permission message even when the store belongs to their own
            // partner.
            if (user.IsStoreCheckEnabled == false || user.ManagerType == ManagerType.OPERATOR)
            {
                this._alertService.ShowError(Resources.not_have_store_detail_permission);
                return;
            }

            //현재 선택된 지점이 아닌 상점을 선택 했을 때
            if (MethodHelper.IsCurrentPartnerOrAdmin(store.PartnerId) == false)
            {
                this._alertService.ShowError(Resources.other_partner_store_detail_cannot_viewed);
                return;
            }
        }
        #endregion
    }
}

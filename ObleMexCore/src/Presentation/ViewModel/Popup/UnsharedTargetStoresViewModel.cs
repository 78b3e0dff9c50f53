/*
 * Lets the user pick stores to exclude from sharing. It pages through a store search, shows each
 * result as a checkable item, and maintains the list of chosen stores that the caller passes in.
 * SetParameters stores that list by reference, so checking and unchecking add to and remove from
 * the caller's own list object. Check marks on search results are restored from the entries for
 * the partner currently monitored. Apply sends the list back through the messenger to the calling
 * view model, unless it is longer than the configured maximum.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;
using CheckItem = ObleMex.Core.Presentation.Model.CheckItem<ObleMex.Core.Domain.Model.Store.Store>;
using Store = ObleMex.Core.Domain.Model.Store.Store;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class UnsharedTargetStoresViewModel : StoreSearchViewModelBase
    {
        /// <summary>
        /// Upper bound read from user metadata. ApplyUnsharedStores refuses to send a longer list.
        /// </summary>
        private readonly long MaxStoresCount;
        private readonly IAlertService _alertService;

        /// <summary>
        /// The caller's list from SetParameters, changed directly. It holds selections across all
        /// partners and search pages.
        /// </summary>
        private List<UnsharedStore> _checkedStores;
        private bool _isLoading;
        private int _checkedItemCount;

        private ICommand _checkStoreCommand;
        private ICommand _searchCommand;
        private ICommand _scrollToEndCommand;
        private ICommand _applyCommand;

        public CheckItemCollection<Store> SearchedStores { get; } = new CheckItemCollection<Store>();

        /// <summary>
        /// A change re-evaluates command availability, which disables SearchCommand while a request
        /// runs.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (SetProperty(ref _isLoading, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        /// <summary>
        /// A change re-evaluates commands, so ApplyCommand is enabled exactly when the count is
        /// above zero.
        /// </summary>
        public int CheckedItemCount
        {
            get => _checkedItemCount;
            set
            {
                if (SetProperty(ref _checkedItemCount, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        public ICommand CheckStoreCommand => _checkStoreCommand =
            _checkStoreCommand ?? new RelayCommand<CheckItem>(item =>
            {
                // ApplyCheckedStore reads the item's current IsChecked to decide whether to add or
                // remove. The count and the Apply state are then refreshed from the list.
                ApplyCheckedStore(item);
                CheckedItemCount = _checkedStores.Count;
                (ApplyCommand as RelayCommand).NotifyCanExecuteChanged();
            });

        /// <summary>
        /// Starts a fresh search from page one; it cannot execute while loading.
        /// </summary>
        public ICommand SearchCommand => _searchCommand =
            _searchCommand ?? new RelayCommand(async () => await SearchStore(true), () => !IsLoading);

        /// <summary>
        /// Appends the next page. The loading guard is inside the action rather than in CanExecute.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand =
            _scrollToEndCommand ?? new RelayCommand(async () => { if (!IsLoading) await SearchStore(false); });

        public ICommand ApplyCommand => _applyCommand =
            _applyCommand ?? new RelayCommand(ApplyUnsharedStores, () => CheckedItemCount > 0);

        public UnsharedTargetStoresViewModel(IStoreService storeService,
                                             IUserSettingsService userSettingsService,
                                             INavigationService navigationService,
                                             IAlertService alertService,
                                             IApiErrorService apiErrorService)
            : base(storeService, userSettingsService, navigationService, apiErrorService)
        {
            _alertService = alertService;
            // Read once at construction, so later metadata changes do not affect this popup.
            MaxStoresCount = userSettingsService.MetaData.MaxUnsharedStoreCount;
        }

        /// <summary>
        /// Designer-only constructor: it fills sample stores in design mode and throws at run time.
        /// </summary>
        public UnsharedTargetStoresViewModel()
        {
            if (IsInDesignMode)
            {
                SelectedManageType = ManageTypes.Default;

                SearchedStores.Add(new CheckItem(new Store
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
                    AddressDetail = "예시빌딩 1층",
                    PointBalance = 10000,
                    UsePoint = true
                }));

                SearchedStores.Add(new CheckItem(new Store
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
                    AddressDetail = "예시빌딩 1층",
                    UsePoint = false
                }));

                SearchedStores.Add(new CheckItem(new Store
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
                    AddressDetail = "예시빌딩 1층",
                    PointBalance = 10000,
                    UsePoint = true
                }));

                SearchedStores.Add(new CheckItem(new Store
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
                    AddressDetail = "예시빌딩 1층",
                    UsePoint = false
                }));

                SearchedStores.Add(new CheckItem(new Store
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
                    AddressDetail = "예시빌딩 1층",
                    PointBalance = 10000,
                    UsePoint = true
                }));

                SearchedStores.Add(new CheckItem(new Store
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
                    AddressDetail = "예시빌딩 1층",
                    UsePoint = false
                }));
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        /// <summary>
        /// Expects the caller's List&lt;UnsharedStore&gt; as the first parameter; any other value
        /// leaves the list unset.
        /// </summary>
        public override void SetParameters(params object[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
            {
                return;
            }

            if (parameters[0] is List<UnsharedStore> checkedStores)
            {
                _checkedStores = checkedStores;
                CheckedItemCount = _checkedStores.Count;
            }
        }

        /// <summary>
        /// Loads the first page as soon as the view has loaded.
        /// </summary>
        protected override async void OnLoaded()
        {
            await SearchStore(true);
        }

        /// <summary>
        /// With clear true it restarts at page 1 and empties the results; with false it appends the
        /// next page. VerifyPage takes the paging fields by reference and decides whether a request
        /// is needed.
        /// </summary>
        private async Task SearchStore(bool clear)
        {
            if (!MethodHelper.VerifyPage(ref PageCount, ref PageIndex, TotalItemCount, clear, 1))
            {
                return;
            }

            IsLoading = true;
            if (clear)
            {
                SearchedStores.Clear();
            }

            // MakeSearchParam builds the filter and paging arguments from the state of the base
            // class.
            IApiResponse<StoreList> response = await StoreService.FindStoresAsync(MakeSearchParam());
            if (response.IsSuccess)
            {
                PageCount = response.Data.TotalPages;
                TotalItemCount = response.Data.Total;
                SetSearchedStores(response.Data.Stores);
            }
            else
            {
                ApiErrorService.ShowMessage(response.Error);
            }

            // Reset after both outcomes, which re-enables SearchCommand.
            IsLoading = false;
        }

        /// <summary>
        /// A result is marked checked when the list has an entry with the same Id for the active
        /// partner. Under multi-partner monitoring that is the selected monitoring partner;
        /// otherwise it is the user's current partner. For example, store Id 7 saved under another
        /// partner shows unchecked here.
        /// </summary>
        private void SetSearchedStores(IEnumerable<Store> stores)
        {
            var currentPartnerId = IsUsedMultiPartnerMonitoring
                               ? SelectedMonitoringPartner.PartnerId
                               : UserSettingsService.User.CurrentPartner.Id.Value;

            // A deferred LINQ filter; it is evaluated again for each store in the loop below.
            var currentPartnerCheckedStores = _checkedStores.Where(s => s.MonitoringPartnerId == currentPartnerId);
            stores.ForEach(store =>
            {
                bool isChecked = currentPartnerCheckedStores.Any(e => e.Id == store.Id);
                SearchedStores.Add(new CheckItem(store) { IsChecked = isChecked });
            });
        }

        private void ApplyCheckedStore(CheckItem store)
        {
            if (store.IsChecked)
            {
                // A checked store is mapped to an UnsharedStore entry and appended to the list.
                _checkedStores.Add(Mapper.Map<UnsharedStore>(store.Item));
            }
            else
            {
                // Unchecking removes the first entry with a matching Id. When nothing matches,
                // Find yields null and Remove leaves the list unchanged.
                var removeStore = _checkedStores.Find(e => e.Id == store.Item.Id);
                _checkedStores.Remove(removeStore);
            }
        }

        private void ApplyUnsharedStores()
        {
            // With a maximum of 5, six stores block sending and show the limit message; exactly 5
            // is allowed.
            if (_checkedStores.Count > MaxStoresCount)
            {
                _alertService.ShowError(string.Format(Resources.max_unshared_target_store_guide, MaxStoresCount));
            }
            else
            {
                // Sends the list to the recipient registered under the calling view model type's
                // name, then closes the popup.
                WeakReferenceMessenger.Default.Send(_checkedStores, CallViewModelType.Name);
                NavigationService.Remove(this);
            }
        }
    }
}

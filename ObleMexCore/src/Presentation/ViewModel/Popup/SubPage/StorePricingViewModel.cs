/*
 * Shows a store's pricing policy next to a paged, checkable list of its extra fees, and lets the
 * user detach the checked fees. LoadAsync reloads the fee list from the first page, then fetches
 * the store detail, with IsLoading on for both. ScrollToEndCommand appends the next page. The
 * paging counters live in fields shared by every GetExtraFeesAsync call and are passed by
 * reference to MethodHelper.VerifyPage, which decides whether a request is made. A detach needs at
 * least one checked fee, a confirmation and a manager password check, and it ends by reloading the
 * list and clearing the password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup.SubPage
{
    public class StorePricingViewModel : StoreManagementPartViewModelBase, IStoreManagementPart
    {
        private readonly IStoreService _storeService;
        private readonly IAlertService _alertService;

        /// <summary>
        /// Number of fees requested per page.
        /// </summary>
        private const int DefaultPageSize = 50;

        /// <summary>
        /// Paging state kept between calls: the page total and the item total come from the last
        /// response, and the page index is handled through VerifyPage.
        /// </summary>
        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;

        private StoreDetail? _store;
        private string? _managerPassword;
        private bool _isLoading;

        private ICommand? _detachExtraFeesCommand;
        private ICommand? _scrollToEndCommand;

        public override string Title => Properties.Resources.pricing_info;

        /// <summary>
        /// Any checked fee marks the page as changed.
        /// </summary>
        public override bool HasChanged => ExtraFees?.CheckedItemCount > 0;
        /// <summary>
        /// Read once from the current user at construction, so a later change to that setting is
        /// not reflected here.
        /// </summary>
        public bool CanEdit { get; set; }

        public CheckItemCollection<StoreExtraFee> ExtraFees { get; } = new();
        public StoreDetail? Store { get => _store; set => SetProperty(ref _store, value); }
        public string? ManagerPassword { get => _managerPassword; set => SetProperty(ref _managerPassword, value); }

        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
        public ICommand DetachExtraFeesCommand => _detachExtraFeesCommand ??= new RelayCommand(DetachStoreExtraFees);
        /// <summary>
        /// Loads the next page without clearing the fees already shown.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ??= new RelayCommand(async () => await GetExtraFeesAsync(false));

        public StorePricingViewModel(
            IStoreService storeService,
            IUserSettingsService userSettingsService,
            IAlertService alertService,
            IApiErrorService apiErrorService,
            IAuthService authService)
            : base(userSettingsService, alertService, apiErrorService, authService)
        {
            _storeService = storeService;
            _alertService = alertService;

            // User is assumed non-null here.
            CanEdit = userSettingsService.User!.IsStoreEditEnabled;
        }

        public StorePricingViewModel()
        {
            if (IsInDesignMode)
            {
                // Sample data for the designer only. Two of the fees start checked, which also
                // makes HasChanged true there.
                Store = new StoreDetail
                {
                    OpeningDate = DateTime.Now,
                    PointBalance = 95800,
                    PricingPolicy = new StorePricingPolicy
                    {
                        PolicyParam = new StorePricingPolicyParam
                        {
                            DistanceMultiplier = 0.1,
                            MaxDeliverableDistance = 10,
                            PolicyBinParams = new List<StorePricingPolicyBinParam>()
                            {
                                new StorePricingPolicyBinParam
                                {
                                    Cost = 4400,
                                    StartPoint = 0,
                                    EndPoint = 1.5,
                                    Type = StorePricingPolicyBinType.Flat,
                                    UnitDist = 0
                                },
                                new StorePricingPolicyBinParam
                                {
                                    Cost = 110,
                                    StartPoint = 1.5,
                                    EndPoint = 3.0,
                                    Type = StorePricingPolicyBinType.Flat,
                                    UnitDist = 0.1
                                },
                                new StorePricingPolicyBinParam
                                {
                                    Cost = 300,
                                    StartPoint = 3.0,
                                    EndPoint = 3.5,
                                    Type = StorePricingPolicyBinType.Variable,
                                    UnitDist = 0.1
                                }
                            }
                        }
                    }
                };
                ExtraFees.Add(new CheckItem<StoreExtraFee>(new StoreExtraFee()
                {
                    Type = StoreExtraFeeType.Polygon,
                    Title = "[김포운양]공)사우동특정지3,700원)",
                    Description = "공통",
                    Amount = 4070,
                    RalnolinExtraCost = 3700
                })
                { IsChecked = true });
                ExtraFees.Add(new CheckItem<StoreExtraFee>(new StoreExtraFee()
                {
                    Type = StoreExtraFeeType.Weather,
                    Title = "[김포운양]공)겉포동,700원)",
                    Description = "장기상점",
                    Amount = 5070,
                    RalnolinExtraCost = 3700
                }));
                ExtraFees.Add(new CheckItem<StoreExtraFee>(new StoreExtraFee()
                {
                    Type = StoreExtraFeeType.Polygon,
                    Title = "폴리곤 테스트 할증",
                    Description = "[김포운양지점]공)가나다라마바사",
                    Amount = 170,
                    RalnolinExtraCost = 700
                }));
                ExtraFees.Add(new CheckItem<StoreExtraFee>(new StoreExtraFee()
                {
                    Type = StoreExtraFeeType.Regions,
                    Title = "지역할증 뭐시기",
                    Description = null,
                    Amount = 14070,
                    RalnolinExtraCost = 13700
                }));
                ExtraFees.Add(new CheckItem<StoreExtraFee>(new StoreExtraFee()
                {
                    Type = StoreExtraFeeType.Unconditional,
                    Title = "[김포운양]공)사우동특정지3,700원)",
                    Description = null,
                    Amount = 54070,
                    RalnolinExtraCost = 33700
                })
                { IsChecked = true });
                ExtraFees.Add(new CheckItem<StoreExtraFee>(new StoreExtraFee()
                {
                    Type = StoreExtraFeeType.Unconditional,
                    Title = "[김포운양]공)사우동특정지3,700원)",
                    Description = "공통",
                    Amount = 4070,
                    RalnolinExtraCost = 3700
                }));
                ExtraFees.Add(new CheckItem<StoreExtraFee>(new StoreExtraFee()
                {
                    Type = StoreExtraFeeType.WeeklyHours,
                    Title = "[김포운양]공)사우동특정지3,700원)",
                    Description = "공통",
                    Amount = 4070,
                    RalnolinExtraCost = 3700
                }));
                ExtraFees.Add(new CheckItem<StoreExtraFee>(new StoreExtraFee()
                {
                    Type = StoreExtraFeeType.Polygon,
                    Title = "[김포운양]공)사우동특정지3,700원)",
                    Description = "공통",
                    Amount = 4070,
                    RalnolinExtraCost = 3700
                }));
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        public override async Task LoadAsync()
        {
            // The fees are fetched before the store detail, one after the other, and IsLoading
            // stays on until both requests have finished.
            IsLoading = true;
            await GetExtraFeesAsync(true);
            await GetStoreDetailAsync();
            IsLoading = false;
        }

        private async Task GetStoreDetailAsync()
        {
            var response = await _storeService.FindStoreDetailAsync(StoreId);

            if (response.IsSuccess)
            {
                Store = response.Data;
            }
            else
            {
                HandleError(response.Error);
            }
        }

        private async Task GetExtraFeesAsync(bool clear)
        {
            // VerifyPage works on the shared paging fields by reference and is told whether this
            // is a fresh load. When it returns false, no request is made and the list is left as
            // it is.
            if (!MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear, 1))
                return;

            if (clear)
                ExtraFees.Clear();

            var response = await _storeService.FindStoreExtraFeesAsync(StoreId, _pageIndex, DefaultPageSize);

            if (response.IsSuccess)
            {
                // These totals from the response feed the next VerifyPage call that
                // ScrollToEndCommand triggers.
                _pageCount = response.Data.TotalPages;
                _totalItemCount = response.Data.Total;

                foreach (var fee in response.Data.ExtraFees)
                {
                    // New items start unchecked, so appending a page leaves HasChanged as it was.
                    ExtraFees.Add(new CheckItem<StoreExtraFee>(fee));
                }
            }
            else
            {
                HandleError(response.Error);
            }
        }

        /// <summary>
        /// Declared async void because RelayCommand runs it without awaiting it.
        /// </summary>
        private async void DetachStoreExtraFees()
        {
            // The conditions short-circuit in order. With nothing checked, no question is shown,
            // and the manager password is checked only after the user confirms. The count in the
            // question is the number of checked fees, for example 2 when two boxes are ticked.
            if ((ExtraFees.CheckedItemCount < 1) ||
                (!_alertService.ShowQuestion(string.Format(Properties.Resources.alert_delete_extra_fee, ExtraFees.CheckedItemCount), false)) ||
                (!await ValidateManagerPassword(ManagerPassword)))
            {
                return;
            }

            IsLoading = true;
            // Only the Ids of the checked fees are sent. IsLoading is cleared before the result is
            // examined.
            var response = await _storeService.DetachStoreExtraFeesAsync(StoreId, ExtraFees.CheckedItems.Select(e => e.Id).ToList());
            IsLoading = false;

            if (response.IsSuccess == false)
            {
                // An already-detached error is shown as guidance and then treated like success,
                // falling through to the reload and the password reset. Any other error stops
                // here, keeping the check marks and the entered password.
                if (response.Error?.ErrorCode == ErrorCode.ALREADY_DETACHED_STORE_EXTRA_EXIST)
                {
                    _alertService.ShowMessage(
                        Properties.Resources.already_detached_store_extra_exist,
                        Properties.Resources.extra_fee_detach_guide,
                        System.Windows.MessageBoxImage.None,
                        System.Windows.MessageBoxButton.OK,
                        false);
                }
                else
                {
                    HandleError(response.Error);
                    return;
                }
            }

            // Reloading from the first page drops the detached fees and every check mark, which
            // returns HasChanged to false.
            await GetExtraFeesAsync(true);

            // Clearing the password means the next detach needs it entered again.
            ManagerPassword = string.Empty;
        }
    }
}

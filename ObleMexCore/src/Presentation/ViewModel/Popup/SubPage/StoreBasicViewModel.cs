/*
 * Loads one store's basic details, lets the user edit the name, the agent-buying flag and the
 * order exposure policy, and saves them after a manager password check. LoadAsync fetches the
 * detail by the base class's StoreId, keeps the raw response in _originStoreDetails and binds a
 * mapped StoreManagement copy as Store. HasChanged compares those two on exactly the three fields
 * that the save request sends. Save validates the copy, checks the password and sends the update;
 * on success it notifies the store management view if the name changed, then reloads.
 * NavigateMapCommand opens the map for the loaded store's address.
 */
#region

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

#endregion

namespace ObleMex.Core.Presentation.ViewModel.Popup.SubPage;

public class StoreBasicViewModel : StoreManagementPartViewModelBase, IStoreManagementPart
{
    private readonly IStoreService _storeService;
    private readonly IUserSettingsService _userSettingsService;
    private readonly INavigationService _navigationService;

    /// <summary>
    /// Unmapped server copy used as the baseline for HasChanged and for the name-change check; null
    /// during a reload or after a failed fetch, which makes HasChanged false.
    /// </summary>
    private StoreDetail _originStoreDetails;
    private bool _canAccessOperationDetails;

    private StoreManagement _store;
    private bool _isLoading;
    private string _managerPassword;

    private ICommand _navigateMapCommand;
    private ICommand _saveCommand;

    public override string Title => Resources.basic_info;

    /// <summary>
    /// Example: loaded name "A" edited to "B" gives true, and reverting to "A" gives false again.
    /// Only Name, AgentBuyingPossible and OrderExposurePolicy are compared, matching the fields of
    /// StoreUpdateRequest.
    /// </summary>
    public override bool HasChanged => Store != null && _originStoreDetails != null && (_originStoreDetails.Name != Store.Name ||
                                                                                        _originStoreDetails.AgentBuyingPossible != Store.AgentBuyingPossible ||
                                                                                        _originStoreDetails.OrderExposurePolicy != Store.OrderExposurePolicy);

    /// <summary>
    /// CanEdit and IsAiDispatchEnabled are plain auto-properties without change notification; the
    /// constructor reads them once from user settings and they do not follow later settings
    /// changes.
    /// </summary>
    public bool CanEdit { get; set; }

    public bool IsAiDispatchEnabled { get; set; }

    public bool CanAccessOperationDetails
    {
        get => _canAccessOperationDetails;
        set => SetProperty(ref _canAccessOperationDetails, value);
    }

    public StoreManagement Store
    {
        get => _store;
        set => SetProperty(ref _store, value);
    }

    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    public string ManagerPassword
    {
        get => _managerPassword;
        set => SetProperty(ref _managerPassword, value);
    }

    public ICommand NavigateMapCommand => _navigateMapCommand ??= new RelayCommand(NavigateStoreMap);
    public ICommand SaveCommand => _saveCommand ??= new RelayCommand(Save);

    public StoreBasicViewModel(
        IStoreService storeService,
        IUserSettingsService userSettingsService,
        IAlertService alertService,
        INavigationService navigationService,
        IApiErrorService apiErrorService,
        IAuthService authService) : base(userSettingsService, alertService, apiErrorService, authService)
    {
        _storeService = storeService;
        _userSettingsService = userSettingsService;
        _navigationService = navigationService;

        CanEdit = _userSettingsService.User.IsStoreEditEnabled;
        IsAiDispatchEnabled = _userSettingsService.User.IsAiDispatchEnabled;
    }

    /// <summary>
    /// Parameterless constructor for the designer only: it binds a sample store with editing
    /// enabled in design mode and throws DesignTimeConstructorException otherwise.
    /// </summary>
    public StoreBasicViewModel()
    {
        if (IsInDesignMode)
        {
            Store = new StoreManagement
            {
                Name = "샘플빌딩 B동 1층)_ 샘플 마라탕",
                OperatingStatus = StoreStatus.Operating,
                Phone = "0211121112",
                ContactPhone = "010111122222",
                StoreAddresses = new StoreAddress
                {
                    BeonjiAddress = new StoreBeonjiAddress
                    {
                        Sido = "서울특별시",
                        Sigungu = "강남구",
                        EupMyeonDongRi = "대치동",
                        Beonji = "100-1",
                        DetailAddress = "샘플빌라 A동 101호"
                    }
                },
                CreatedAt = DateTime.Now,
                ManageType = StoreManageType.Local,
                UserId = "sample_shop",
                MinPickUpRequestTime = 15,
                UsePoint = true,
                PointBalance = 95800,
                OperatingHours = new()
                {
                    {
                        DayOfWeek.Monday, new()
                        {
                            new StoreHours
                            {
                                StartTime = "10:00",
                                EndTime = "12:00"
                            },
                            new StoreHours
                            {
                                StartTime = "15:00",
                                EndTime = "20:00"
                            }
                        }
                    },
                    {
                        DayOfWeek.Tuesday, new()
                        {
                            new StoreHours
                            {
                                StartTime = "10:00",
                                EndTime = "12:00"
                            },
                            new StoreHours
                            {
                                StartTime = "15:00",
                                EndTime = "20:00"
                            }
                        }
                    },
                    {
                        DayOfWeek.Wednesday, new()
                        {
                            new StoreHours
                            {
                                StartTime = "10:00",
                                EndTime = "12:00"
                            },
                            new StoreHours
                            {
                                StartTime = "15:00",
                                EndTime = "20:00"
                            }
                        }
                    },
                    {
                        DayOfWeek.Thursday, new()
                        {
                            new StoreHours
                            {
                                StartTime = "10:00",
                                EndTime = "12:00"
                            }
                        }
                    },
                    {
                        DayOfWeek.Friday, new()
                        {
                            new StoreHours
                            {
                                StartTime = "10:00",
                                EndTime = "12:00"
                            },
                            new StoreHours
                            {
                                StartTime = "15:00",
                                EndTime = "20:00"
                            }
                        }
                    },
                    {
                        DayOfWeek.Saturday, new()
                        {
                            new StoreHours
                            {
                                StartTime = "10:00",
                                EndTime = "12:00"
                            },
                            new StoreHours
                            {
                                StartTime = "15:00",
                                EndTime = "20:00"
                            }
                        }
                    },
                    {
                        DayOfWeek.Sunday, new()
                        {
                            new StoreHours
                            {
                                StartTime = "10:00",
                                EndTime = "12:00"
                            },
                            new StoreHours
                            {
                                StartTime = "15:00",
                                EndTime = "20:00"
                            },
                            new StoreHours
                            {
                                StartTime = "20:00",
                                EndTime = "24:00"
                            }
                        }
                    }
                },
                BankAccount = new StoreBankAccount
                {
                    AccountNumber = "33123123121",
                    BankName = "신한은행",
                    AccountOwner = "홍길동"
                },
                AgentBuyingPossible = true,
                OrderExposurePolicy = OrderExposureType.FullTime,
                PrepaidProtectServiceSubscribedStatus = PrepaidProtectServiceSubscribedStatus.Wait
            };
            CanEdit = true;
            CanAccessOperationDetails = true;
        }
        else
        {
            throw new DesignTimeConstructorException();
        }
    }

    public override async Task LoadAsync()
    {
        IsLoading = true;
        // Resetting the baseline first keeps HasChanged false while the request runs and after it
        // fails.
        _originStoreDetails = null;

        await GetStoreDetailAsync();

        IsLoading = false;
    }

    private async Task GetStoreDetailAsync()
    {
        IApiResponse<StoreDetail> response = await _storeService.FindStoreDetailAsync(StoreId);

        if (response.IsSuccess)
        {
            _originStoreDetails = response.Data;
            Store = Mapper.Map<StoreManagement>(_originStoreDetails);
            // Operation details are reachable only for stores whose manage type is Local.
            CanAccessOperationDetails = Store.ManageType == StoreManageType.Local;
        }
        else
        {
            // On failure Store keeps whatever was loaded before, while the baseline stays null, so
            // HasChanged reports false.
            HandleError(response.Error);
        }
    }

    private void NavigateStoreMap()
    {
        // This assumes a loaded Store with addresses. Before a successful load, Store is null
        // and nothing happens.
        if (Store == null)
        {
            return;
        }

        // Passes the coordinates and the full lot-based address; StoreAddresses and its
        // BeonjiAddress are dereferenced here without a null check.
        _navigationService.NavigateTo(ViewModelType.StoreMap, Store.StoreAddresses.LatLng, Store.StoreAddresses.BeonjiAddress.FullAddress);
    }

    /// <summary>
    /// async void because it is the command's action; nothing can await it, and it runs to
    /// completion on its own.
    /// </summary>
    private async void Save()
    {
        if (Store == null)
        {
            return;
        }


        // Local validation runs before the password check, so an invalid form never reaches the
        // password request; only the first error message is shown.
        if (!Store.Validate())
        {
            AlertService.ShowMessage(Store.GetFirstErrorMessage(), Resources.error);
            return;
        }

        // Uses the base class's password check; a failed check clears the field so it must be
        // re-entered.
        var isValidManagerPassword = await ValidateManagerPassword(ManagerPassword);
        if (isValidManagerPassword == false)
        {
            ManagerPassword = string.Empty;
            return;
        }

        IsLoading = true;
        // Only these three fields are sent; any other edits on Store are not part of the update.
        var storeUpdateRequest = new StoreUpdateRequest
        {
            StoreName = Store.Name,
            AgentBuyingPossible = Store.AgentBuyingPossible,
            OrderExposurePolicy = Store.OrderExposurePolicy
        };
        IApiResponse response = await _storeService.UpdateStoreDetailAsync(Store.Id, storeUpdateRequest);
        // IsLoading is turned off before the result is handled; on success LoadAsync turns it on
        // again while reloading.
        IsLoading = false;

        if (response.IsSuccess)
        {
            // Must run before LoadAsync, because reloading replaces _originStoreDetails with the
            // saved data, after which the name comparison would always match and no refresh
            // message would be sent.
            UpdateStoreManagementView();
            await LoadAsync();
            // The password is cleared only after a successful save; on failure it stays filled for
            // a retry.
            ManagerPassword = string.Empty;
        }
        else
        {
            HandleError(response.Error);
        }
    }

    private void UpdateStoreManagementView()
    {
        // When the name changed, the store management view is told by token to reload its list so
        // it shows the new name; it listens for ClosePopup while this popup is open.
        if (_originStoreDetails?.Name != Store?.Name)
        {
            // The message goes only to recipients registered with the "ManagementStoreViewModel"
            // token.
            WeakReferenceMessenger.Default.Send(ViewModelMessage.ClosePopup, "ManagementStoreViewModel");
        }
    }
}

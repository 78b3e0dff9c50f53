/*
 * Hosts the tabbed store-management popup. SetParameters takes the store, its manage type and the
 * tab to open first, builds one part view model per tab and selects the first tab, which loads
 * that part. Switching parts, or closing while the current part has unsaved changes, asks the user
 * for confirmation first. Any part can raise ForceClosed to close the popup without that question,
 * and the handlers are detached in OnClosed.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Popup.SubPage;
using ObleMex.Core.Properties;
namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class StoreManagementViewModel : ManagerViewModelBase
    {
        private readonly IStoreService _storeService;
        private readonly IUserSettingsService _userSettingsService;

        private long _storeId;

        private readonly INavigationService _navigationService;
        private readonly IApiErrorService _apiErrorService;
        private readonly IAlertService _alertService;
        private readonly IAuthService _authService;
        /// <summary>
        /// Set by ManagementPart_ForceClosed so OnClosing skips the unsaved-changes question.
        /// </summary>
        private bool _forceClosed;

        private IStoreManagementPart _selectedPart;
        public IStoreManagementPart SelectedPart 
        { 
            get => _selectedPart; 
            set 
            {
                // Loads a part only when the selection actually changes and not in the designer.
                if (SetProperty(ref _selectedPart, value) && !IsInDesignMode)
                {
                    LoadPart();
                }
            }
        }

        /// <summary>
        /// Keyed by tab and filled in SetParameters with Dictionary.Add, so a second call with
        /// valid parameters would throw on the duplicate Basic key.
        /// </summary>
        public Dictionary<StoreManagementPart, IStoreManagementPart> ManagementParts { get; } = new Dictionary<StoreManagementPart, IStoreManagementPart>();

        private ICommand _changePartCommand;
        public ICommand ChangePartCommand => _changePartCommand ??= new RelayCommand<IStoreManagementPart>(ChangePart);

        public StoreManagementViewModel(IStoreService storeService, IUserSettingsService userSettingsService, INavigationService navigationService, IApiErrorService apiErrorService, IAlertService alertService, IAuthService authService)
        {
            _alertService = alertService;
            _authService = authService;

            _storeService = storeService;
            _userSettingsService = userSettingsService;

            _navigationService = navigationService;
            _apiErrorService = apiErrorService;
        }

        public StoreManagementViewModel()
        {
            if (IsInDesignMode)
            {
                ManagementParts.Add(StoreManagementPart.Basic, new StoreBasicViewModel());
                ManagementParts.Add(StoreManagementPart.Pricing, new StorePricingViewModel());
                ManagementParts.Add(StoreManagementPart.Region, new StoreRegionViewModel());

                SelectedPart = ManagementParts[StoreManagementPart.Basic];
                return;
            }

            // Outside design mode the parameterless constructor cannot be used.
            throw new DesignTimeConstructorException();
        }

        public override void SetParameters(params object[] parameters)
        {
            // All three parameters must be present, in this order and of these types; otherwise no
            // parts are built.
            if (parameters == null || parameters.Length < 3) return;
            if (parameters[0] is not Domain.Model.Store.Store store) return;
            if (parameters[1] is not StoreManageType manageType) return;
            if (parameters[2] is not StoreManagementPart initialPart) return;

            _storeId = store.Id;

            ManagementParts.Add(StoreManagementPart.Basic, new StoreBasicViewModel(_storeService, _userSettingsService, _alertService, _navigationService, _apiErrorService, _authService));

            // The pricing tab exists only for local stores, so an initial part of Pricing on
            // other stores would fail the dictionary lookup below.
            if (manageType == StoreManageType.Local)
            {
                ManagementParts.Add(StoreManagementPart.Pricing, new StorePricingViewModel(_storeService, _userSettingsService, _alertService, _apiErrorService, _authService));
            }
            ManagementParts.Add(StoreManagementPart.Region, new StoreRegionViewModel(_storeService, _userSettingsService, _alertService, _apiErrorService, _authService));

            // Each part receives the store id and the close handler before the selection below
            // triggers its first load.
            ManagementParts.ForEach(p =>
            {
                p.Value.StoreId = _storeId;
                p.Value.ForceClosed += ManagementPart_ForceClosed;
            });

            SelectedPart = ManagementParts[initialPart];
        }

        protected override void OnClosing(CancelEventArgs args)
        {
            base.OnClosing(args);

            // A HasChanged of null counts as unchanged. If the user answers no, the close is
            // cancelled.
            if (!_forceClosed && SelectedPart.HasChanged == true)
                args.Cancel = !_alertService.ShowQuestion(Resources.check_out_the_changes + "\n" + Resources.close_the_page_without_saving);
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            ManagementParts.ForEach(p =>
            {
                p.Value.ForceClosed -= ManagementPart_ForceClosed;
            });
        }

        private void ChangePart(IStoreManagementPart part)
        {
            // When the same part is chosen or the user keeps the changes, PropertyChanged is still
            // raised, so a bound tab control can return to the current selection.
            if (part != SelectedPart 
                && CanChangePart())
            {
                SelectedPart = part;
            }
            else
            { 
                OnPropertyChanged(nameof(SelectedPart));
            }
        }

        private bool CanChangePart()
        {
            // With no selection or no unsaved changes, the switch happens without asking.
            return SelectedPart?.HasChanged != true ||
                   _alertService.ShowQuestion(Resources.check_out_the_changes + "\n" + Resources.move_the_page_without_saving);
        }

        private async void LoadPart()
        {
            // Called from the SelectedPart setter, which cannot await, so the load continues after
            // the setter returns.
            await SelectedPart?.LoadAsync();
        }

        private void ManagementPart_ForceClosed(object sender, EventArgs e)
        {
            // The flag is set before Remove, so a closing check raised by the removal skips the
            // question.
            _forceClosed = true;
            _navigationService.Remove(this);
        }
    }
}

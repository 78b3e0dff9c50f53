/*
 * Backs the account settings page: it shows the manager type and application version, lets the
 * user change the password, and logs out. A password change is checked locally by PasswordHelper
 * first, with one alert per failure, and only then sent to the partner service with the current
 * user's ID. Success shows a message and logs out, and failure goes to the API error service.
 * Either way the three password fields are then cleared, just as OnRefresh clears them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class SettingInformationViewModel : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SettingInformationViewModel));

        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        private ManagerType _accountType;
        public ManagerType AccountType
        {
            get => _accountType;
            set => SetProperty(ref _accountType, value);
        }

        private string _currentPassword;
        public string CurrentPassword
        {
            get => _currentPassword;
            set => SetProperty(ref _currentPassword, value);
        }

        private string _newPassword;
        public string NewPassword
        {
            get => _newPassword;
            set => SetProperty(ref _newPassword, value);
        }

        private string _confirmNewPassword;
        public string ConfirmNewPassword
        {
            get => _confirmNewPassword;
            set => SetProperty(ref _confirmNewPassword, value);
        }

        private ICommand _changePasswordCommand;
        public ICommand ChangePasswordCommand => _changePasswordCommand ?? (_changePasswordCommand = new RelayCommand(ChangePassword));

        private ICommand _logoutCommand;
        public ICommand LogoutCommand => _logoutCommand ?? (_logoutCommand = new RelayCommand(Logout));

        public string AppVersion { get; } = CoreApp.Version;
        
        public SettingInformationViewModel(IPartnerService partnerService, IUserSettingsService userSettingsService, INavigationService navigationService, IAlertService alertService, IApiErrorService apiErrorService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;

            // ManagerType.Value throws if the stored user has no manager type, so the user
            // settings must hold one before this page is built.
            AccountType = userSettingsService.User.ManagerType.Value;
        }

        public SettingInformationViewModel()
        {
            if (IsInDesignMode)
            {
                AccountType = ManagerType.ADMIN;
                // A get-only auto-property can be assigned in a constructor, which replaces the
                // CoreApp.Version initializer for the designer.
                AppVersion = "1.0.0.0";

                CurrentPassword = "1234";
                NewPassword = "1234";
                ConfirmNewPassword = "1234";
                return;
            }

            throw new ArgumentException();
        }

        public override void OnRefresh()
        {
            // Each refresh empties all three password fields so earlier input is not left showing.
            CurrentPassword = null;
            NewPassword = null;
            ConfirmNewPassword = null;
        }

        /// <summary>
        /// Turns each PasswordHelper error code into its own alert and returns false; any other
        /// code, success included, lets the change go ahead.
        /// </summary>
        private bool ValidatePassword()
        {
            switch (PasswordHelper.ValidatePassword(CurrentPassword, NewPassword, ConfirmNewPassword))
            {
                case PasswordErrorCode.NULL_OR_WHITE_SPACE:
                    _alertService.ShowMessage(Resources.msg_input_miss_password);
                    return false;
                case PasswordErrorCode.TOO_SHORT:
                    _alertService.ShowMessage(Resources.msg_too_short_password);
                    return false;
                case PasswordErrorCode.NOT_EQUAL_CONFIRM:
                    _alertService.ShowMessage(Resources.msg_not_matching_password);
                    return false;
                default:
                    return true;
            }
        }

        private async void ChangePassword()
        {
            // A failed check has already shown its alert, so nothing more is done.
            if (!ValidatePassword()) return;

            Loading(true);
            
            // If CurrentUser is null, a null user ID is sent.
            var result = await _partnerService.ChangePasswordAsync(CurrentPassword, NewPassword, _userSettingsService.User.CurrentUser?.UserId);

            if (result.IsSuccess)
            {
                _alertService.ShowMessage(Resources.msg_success_change_password);
                // The success message is shown before the logout message is sent.
                Logout();
            }
            else
            {
                _apiErrorService.ShowMessage(result.Error);
            }

            // Runs after both outcomes, so a failed attempt also clears the entered passwords.
            OnRefresh();
            Loading(false);
        }

        private void Logout()
        {
            // Sent with the "MainViewModel" token, so only recipients registered under that token
            // receive it.
            WeakReferenceMessenger.Default.Send(ViewModelMessage.LogOut, "MainViewModel");
        }
    }
}

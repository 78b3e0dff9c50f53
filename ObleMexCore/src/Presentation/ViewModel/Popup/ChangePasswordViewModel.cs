/*
 * Backs a change-password popup. The bound command checks the three entered passwords and sends
 * the change to the partner service for the current user. On success it removes the popup from
 * navigation. The _isChanged flag links the command to the close handler: closing the popup before
 * a successful change shuts down the whole application.
 */
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;
using System.Windows.Input;
using static log4net.LogManager;
using ILog = log4net.ILog;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class ChangePasswordViewModel : ManagerViewModelBase
    {
        #region Injects

        private readonly IPartnerService _partnerService;

        private readonly IUserSettingsService _userSettingsService;

        private readonly IAlertService _alertService;

        private readonly IApiErrorService _apiErrorService;

        private readonly INavigationService _navigationService;

        #endregion

        #region Fields

        /// <summary>
        /// Stays false until the server accepts a change. OnClosed reads it to decide whether
        /// closing ends the application.
        /// </summary>
        private bool _isChanged = false;

        private string _currentPassword;

        private string _newPassword;

        private string _confirmNewPassword;

        private ICommand _changePasswordCommand;

        #endregion

        #region Properties

        public string CurrentPassword
        {
            get => _currentPassword;
            set => SetProperty(ref _currentPassword, value);
        }

        public string NewPassword
        {
            get => _newPassword;
            set => SetProperty(ref _newPassword, value);
        }

        public string ConfirmNewPassword
        {
            get => _confirmNewPassword;
            set => SetProperty(ref _confirmNewPassword, value);
        }

        /// <summary>
        /// Created on first access and reused afterwards, so every binding shares one command
        /// instance.
        /// </summary>
        public ICommand ChangePasswordCommand => _changePasswordCommand ??= new RelayCommand(ChangePassword);

        #endregion

        #region Constructors

        public ChangePasswordViewModel(IPartnerService partnerService, IUserSettingsService userSettingsService,
            IAlertService alertService, IApiErrorService apiErrorService, INavigationService navigationService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
            _navigationService = navigationService;
        }

        /// <summary>
        /// Parameterless constructor for the designer only. In design mode it fills a sample
        /// password; at runtime it throws, so real instances must come through the injecting
        /// constructor.
        /// </summary>
        public ChangePasswordViewModel()
        {
            if (IsInDesignMode)
            {
                CurrentPassword = @"1234";
                return;
            }

            throw new DesignTimeConstructorException();
        }

        #endregion

        protected override void OnClosed()
        {
            // Dismissing the popup without a successful change exits the application rather than
            // returning to a previous view.
            if (!_isChanged)
            {
                System.Windows.Application.Current.Shutdown();
            }
        }

        #region Private Methods

        /// <summary>
        /// Maps each failing code from PasswordHelper to its own alert and returns false. Any code
        /// not listed in the switch counts as valid.
        /// </summary>
        private bool ValidatePassword()
        {
            var passwordErrorCode = PasswordHelper.ValidatePassword(CurrentPassword, NewPassword,
                ConfirmNewPassword);
            switch (passwordErrorCode)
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
            }

            return true;
        }

        private async void ChangePassword()
        {
            // Stops before any network call when validation fails; ValidatePassword has already
            // shown the matching alert.
            if (!ValidatePassword())
            {
                return;
            }
            
            // The user id is null when no current user is set, and the request is still sent with
            // that null.
            var apiResponse = await _partnerService.ChangePasswordAsync(CurrentPassword, NewPassword,
                _userSettingsService.User.CurrentUser?.UserId);
            if (apiResponse.IsSuccess)
            {
                // Set before Remove, so a close that follows the removal finds the flag set and
                // does not shut the application down.
                _isChanged = true;
                _alertService.ShowMessage(Resources.msg_success_change_password);
                _navigationService.Remove(this);
                return;
            }

            // A failed response leaves the popup open with the entered values untouched, so the
            // user can correct them and run the command again.
            _apiErrorService.ShowMessage(apiResponse.Error);
        }

        #endregion

        [NotPresenter] private static readonly ILog _logger = GetLogger(typeof(ChangePasswordViewModel));
    }
}

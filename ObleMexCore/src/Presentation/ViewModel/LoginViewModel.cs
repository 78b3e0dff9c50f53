using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel
{
    /// <summary>
    /// The view model for login view
    /// </summary>
    public class LoginViewModel : ManagerViewModelBase
    {
        /// <summary>
        /// Authentication service for login
        /// </summary>
        private IAuthService _authService;

        /// <summary>
        /// Navigation service for page navigation
        /// </summary>
        private INavigationService _navigationService;

        /// <summary>
        /// Error messaging service
        /// </summary>
        private IApiErrorService _apiErrorService;

        /// <summary>
        /// Alert service for message display
        /// </summary>
        private IAlertService _alertService;

        /// <summary>
        /// User Settings Service
        /// </summary>
        private IUserSettingsService _userSettingsService;

        /// <summary>
        /// Partner Service
        /// </summary>
        private IPartnerService _partnerService;

        /// <summary>
        /// Terms of users Service
        /// </summary>
        private ITermsOfUseService _termsOfUseService;

        /// <summary>
        /// Whether the login is being processed.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Whether the login is being processed.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (SetProperty(ref _isLoading, value))
                {
                    // Re-queries LoginCommand so login stays disabled while a request is running.
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        /// <summary>
        /// The login UserId
        /// </summary>
        private string _userId;

        /// <summary>
        /// The login UserId
        /// </summary>
        public string UserId
        {
            get => _userId;
            set
            {
                if (SetProperty(ref _userId, value))
                {
                    // LoginCommand needs non-blank UserId and Password, so each change re-queries
                    // it.
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        /// <summary>
        /// The login password
        /// </summary>
        private string _password;

        /// <summary>
        /// The login password
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                if (SetProperty(ref _password, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        /// <summary>
        /// The command that performs login logic
        /// </summary>
        private ICommand _loginCommand;

        /// <summary>
        /// The command that performs login logic
        /// </summary>
        public ICommand LoginCommand => _loginCommand ??= new RelayCommand(Login, () => !string.IsNullOrWhiteSpace(UserId) && !string.IsNullOrWhiteSpace(Password) && !IsLoading);

        /// <summary>
        /// The App version
        /// </summary>
        public string AppVersion { get; } = CoreApp.Version;

        /// <summary>
        /// Constructor for DI.
        /// </summary>
        /// <param name="authService">Authentication service for login logic</param>
        /// <param name="userSettingsService">User Settings Service</param>
        /// <param name="navigationService">Navigation service for page navigation</param>
        /// <param name="apiErrorService">Error messaging service</param>
        /// <param name="alertService">Alert service for message display</param>
        /// <param name="partnerService">Partner service</param>
        /// <param name="termsOfUseService">Terms of user service</param>
        public LoginViewModel(IAuthService authService, IUserSettingsService userSettingsService, INavigationService navigationService, IApiErrorService apiErrorService, IAlertService alertService, IPartnerService partnerService, ITermsOfUseService termsOfUseService)
        {
            _authService = authService;
            _navigationService = navigationService;
            _apiErrorService = apiErrorService;
            _alertService = alertService;
            _userSettingsService = userSettingsService;
            _partnerService = partnerService;
            _termsOfUseService = termsOfUseService;
        }

        /// <summary>
        /// Constructor for design data.
        /// </summary>
        public LoginViewModel()
        {
            // Parameterless constructor exists only for the designer. At runtime it throws,
            // because the services would be missing.
            if (IsInDesignMode)
            {
                // A get-only property can be assigned here, which overrides the CoreApp.Version
                // initializer.
                AppVersion = "1.2.3.4";
                UserId = "demo_user";
                Password = "1234";
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // Only ViewModelMessages sent with this token arrive here. OnClosed must unregister
            // with the same token.
            WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, nameof(LoginViewModel),
                (r, m) =>
                {
                    ReceiveViewModelMessage(m.Type);
                });

            // Tries a silent login with a saved token each time the view loads.
            LoginWithToken();
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            WeakReferenceMessenger.Default.Unregister<ViewModelMessage, string>(this, nameof(LoginViewModel));
        }

        /// <summary>
        /// Processes login with token
        /// </summary>
        private async void LoginWithToken()
        {
            // With no saved token, the user logs in by password.
            if (!_userSettingsService.HasToken)
            {
                return;
            }

            IsLoading = true;

            var response = await _authService.RefreshTokenAsync();
            // If the token refresh succeeds, the account checks still run before Main opens.
            if (response.IsSuccess)
            {
                var isValid = await ConfirmAuthorityAsync();
                if (isValid) NavigateMain();
                IsLoading = false;
                return;
            }

            _alertService.ShowMessage(Resources.invalid_authority, Resources.title_invalid_authority, MessageBoxImage.None, MessageBoxButton.OK, false);
            // Deleting the rejected token stops the next load from retrying it.
            _userSettingsService.DeleteToken();
            IsLoading = false;
        }

        /// <summary>
        /// Processes login
        /// </summary>
        private async void Login()
        {
            IsLoading = true;

            var response = await _authService.LoginAsync(UserId, Password);
            if (response.IsSuccess)
            {
                var isValid = await ConfirmAuthorityAsync();
                if (isValid) NavigateMain();
                IsLoading = false;
                return;
            }

            // Wrong password and unknown user share one message. A null Error falls through to the
            // API error service.
            if (response.Error?.ErrorCode == ErrorCode.PASSWORD_INCORRECT || response.Error?.ErrorCode == ErrorCode.USER_NOT_FOUND)
            {
                _alertService.ShowError(Resources.msg_error_login);
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
            IsLoading = false;
        }

        /// <summary>
        /// Receives messages sent to a ViewModel
        /// </summary>
        /// <param name="obj"></param>
        private void ReceiveViewModelMessage(ViewModelMessageType obj)
        {
            if (obj == ViewModelMessageType.AuthError)
            {
                _alertService.ShowError(Resources.msg_error_auth);
            }
        }

        private async Task<bool> ConfirmAuthorityAsync()
        {
            // Both requests run at once. Result does not block, because WhenAll has finished both.
            var userTask = GetUserInfoAsync();
            var metaTask = GetMetaDataAsync();
            await Task.WhenAll(userTask, metaTask);

            // A failed user request leaves User null, which fails the check below. A failed
            // metadata request stores an empty MetaData instead.
            _userSettingsService.User = userTask.Result;
            _userSettingsService.MetaData = metaTask.Result;

            // Short-circuit order matters. The null check must come before
            // ValidatePrivacyAndTermsAsync, which reads User.ManagerType. "== false" rejects both
            // null (request failed) and true (change required).
            var isValid = _userSettingsService.User != null
                             && await ConfirmPasswordChangeRequiredAsync() == false
                             && await ValidatePrivacyAndTermsAsync();
            if (!isValid)
            {
                // Any failed check logs out and clears Password, which also disables LoginCommand
                // until it is re-entered.
                _authService.Logout();
                Password = null;
                return false;
            }

            return true;
        }

        private void NavigateMain()
        {
            // Navigate first, then call Remove on the navigation service.
            _navigationService.NavigateTo(ViewModelType.Main);
            _navigationService.Remove();
        }

        /// <summary>
        /// Gets the user's information from the server.
        /// </summary>
        /// <returns>Info. of user</returns>
        private async Task<Domain.Model.UserInfo> GetUserInfoAsync()
        {
            var response = await _partnerService.GetUserAsync();
            if (response.IsSuccess)
            {
                return response.Data;
            }

            _apiErrorService.ShowMessage(response.Error);
            return null;
        }

        /// <summary>
        /// Gets the Seller's Policy information from the server.
        /// </summary>
        private async Task<Domain.Model.MetaData> GetMetaDataAsync()
        {
            var response = await _partnerService.GetMetaDataAsync();
            if (response.IsSuccess && response.Data != null)
            {
                return response.Data;
            }

            _apiErrorService.ShowMessage(response.Error);
            // Failure returns an empty object, so MetaData is never set to null.
            return new();
        }

        /// <summary>
        /// Checks if the Oblemex password must be changed.
        /// </summary>
        /// <returns>Whether the password needs to be changed.</returns>
        private async Task<bool?> ConfirmPasswordChangeRequiredAsync()
        {
            var response = await _partnerService.GetInfoAsync();
            if (response.IsSuccess)
            {
                // A null Data counts as no change required. When a change is required, the
                // ChangePassword page opens here, before the caller logs out.
                if (response.Data == true)
                {
                    _navigationService.NavigateTo(ViewModelType.ChangePassword);
                    return (true);
                }
                else
                {
                    return false;
                }
            }

            _apiErrorService.ShowMessage(response.Error);
            // Null means the requirement could not be determined, and the caller treats it as
            // invalid.
            return null;
        }

        /// <summary>
        /// Verify the agreement status of the privacy policy and terms of use.
        /// </summary>
        /// <returns>Whether to navigate to the consent page or main page.</returns>
        private async Task<bool> ValidatePrivacyAndTermsAsync()
        {
            // Admin accounts skip the consent check.
            if (_userSettingsService.User.ManagerType == ManagerType.ADMIN)
            {
                return true;
            }

            var response = await _termsOfUseService.GetLoginAgreementsAsync();
            if (response.IsSuccess)
            {
                // Pending agreements open the consent page with the list but still return true.
                // Null or empty data means nothing to agree to.
                if (response.Data?.Any() == true)
                {
                    _navigationService.NavigateTo(ViewModelType.PrivacyAndTerms, response.Data);
                }
                return true;
            }

            // A failed request fails validation without showing a message here.
            return false;
        }
    }
}

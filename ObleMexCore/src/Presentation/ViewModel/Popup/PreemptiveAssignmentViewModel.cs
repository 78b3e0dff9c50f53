/*
 * Edits the partner's preemptive assignment setting, an enabled flag and a duration, in a popup.
 * When the view loads, OnLoaded fetches the current values into Setting while IsLoading is set.
 * ApplyCommand validates Setting, asks for confirmation, and sends
 * Setting.GetPreemptiveAssignment() to the partner service, closing the popup on success. A
 * NOT_YET_ABLE_TO_CHANGE_PREEMPT_ASSIGNMENT error is shown as an informational message with its
 * own title; other errors go to the API error service.
 */
using CommunityToolkit.Mvvm.Input;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class PreemptiveAssignmentViewModel : ManagerViewModelBase
    {
        private readonly IPartnerService _partnerService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;
        private readonly INavigationService _navigationService;

        private bool _isLoading = false;

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        private ICommand _applyCommand;
        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new RelayCommand(Apply));

        /// <summary>
        /// One instance for the life of the view model. Loading copies values into it instead of
        /// replacing it, so bindings keep pointing at the same object.
        /// </summary>
        public PreemptiveAssignmentSetting Setting { get; } = new PreemptiveAssignmentSetting();

        public PreemptiveAssignmentViewModel(IPartnerService partnerService, IAlertService alertService, IApiErrorService apiErrorService, INavigationService navigationService)
        {
            _partnerService = partnerService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
            _navigationService = navigationService;
        }

        /// <summary>
        /// Designer-only constructor; outside design mode it throws DesignTimeConstructorException,
        /// so runtime creation has to use the service constructor.
        /// </summary>
        public PreemptiveAssignmentViewModel()
        {
            if (IsInDesignMode)
            {
                Setting.IsEnabled = true;
                Setting.Duration = 15;
            }
            else
            {
                throw new DesignTimeConstructorException();
            }     
        }

        /// <summary>
        /// async void because it overrides a void hook; IsLoading is cleared only after the fetch
        /// has finished.
        /// </summary>
        protected override async void OnLoaded()
        {
            IsLoading = true;
            await GetPreemptiveAssignmentAsync();
            IsLoading = false;
        }

        private async Task GetPreemptiveAssignmentAsync()
        {
            var response = await _partnerService.GetPreemptiveAssignmentAsync();

            if (response.IsSuccess)
            {
                // Copied only on success; after a failure Setting keeps its current values.
                Setting.IsEnabled = response.Data.Enabled;
                Setting.Duration = response.Data.Duration;
            }

            _apiErrorService.ShowMessage(response.Error);
        }

        private async void Apply()
        {
            // Invalid input stops here with the first validation message, before any confirmation
            // or network call.
            if (!Setting.Validate())
            {
                _alertService.ShowMessage(Setting.GetFirstErrorMessage(), Resources.error);
                return;
            }

            if (!_alertService.ShowQuestion(Resources.preemptive_assignment_confirm, Resources.preemptive_assignment_confirm_title))
            {
                return;
            }

            await ApplyAsync();
        }

        private async Task ApplyAsync()
        {
            IsLoading = true;
            var response = await _partnerService.UpdatePreemptiveAssignmentAsync(Setting.GetPreemptiveAssignment());
            IsLoading = false;

            if (response.IsSuccess)
            {
                // The popup closes only after the server accepts the change.
                _navigationService.Remove(this);
            }
            else if (response.Error?.ErrorCode == ErrorCode.NOT_YET_ABLE_TO_CHANGE_PREEMPT_ASSIGNMENT)
            {
                // Error cannot be null here, because a null Error makes the null-conditional
                // comparison false. The popup stays open.
                _alertService.ShowMessage(response.Error.Message,
                    title: Resources.preemptive_assignment_can_not_set_title, image: MessageBoxImage.Asterisk);
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }
    }
}

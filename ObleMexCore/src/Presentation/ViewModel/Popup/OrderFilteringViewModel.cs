/*
 * Backs the popup that edits an order filtering policy. SetParameters copies an OrderFiltering
 * into the bindable Setting. Apply validates it, asks for confirmation, and sends Setting's policy
 * through the partner service. Success closes the popup. A "not yet able to change" error shows a
 * formatted notice built from the response data, and any other error goes to the API error
 * service.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;
using Resources = ObleMex.Core.Properties.Resources;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class OrderFilteringViewModel : ManagerViewModelBase
    {
        private readonly IPartnerService _partnerService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;
        private readonly INavigationService _navigationService;
        private bool _isLoading;

        public OrderFilteringSetting Setting { get; } = new OrderFilteringSetting();

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        private ICommand _applyCommand;
        public ICommand ApplyCommand =>
            _applyCommand ??= new RelayCommand(Apply);

        public OrderFilteringViewModel(IPartnerService partnerService,
            IAlertService alertService,
            IApiErrorService apiErrorService,
            INavigationService navigationService)
        {
            _partnerService = partnerService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
            _navigationService = navigationService;
        }
        
        /// <summary>
        /// Only the designer uses this constructor, and it fills sample values. At run time it
        /// throws.
        /// </summary>
        public OrderFilteringViewModel()
        {
            if (IsInDesignMode)
            {
                Setting.IsEnabled = true;
                Setting.FilterOption = OrderFilteringFilterOption.RequestedPickedUp;
                Setting.MinOrdersToPresent = 11;
                Setting.IsBlindEnabled = true;
                Setting.IsDelayEnabled = false;
                Setting.ExposeInMin = 23;
                Setting.ExposeInSec = 45;
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        /// <summary>
        /// A missing or non-OrderFiltering parameter leaves Setting at its defaults.
        /// </summary>
        public override void SetParameters(params object[] parameters)
        {
            if (parameters?.Length > 0)
            {
                if (parameters[0] is OrderFiltering source)
                {
                    Setting.Set(source);
                }
            }
        }

        private async void Apply()
        {
            // The order is validation first, then confirmation, and the request is sent only when
            // both pass.
            if (false == Setting.Validate())
            {
                _alertService.ShowMessage(Setting.GetFirstErrorMessage(), Resources.error);
                return;
            }

            if (false == _alertService.ShowQuestion(
                Resources.order_filtering_confirm,
                Resources.order_filtering_confirm_title))
            {
                return;
            }
            
            await ApplyAsync();
        }

        private async Task ApplyAsync()
        {
            IsLoading = true;
            var response = await _partnerService.UpdateOrderFilteringPolicyAsync(Setting.GetOrderFiltering());
            // The loading flag is cleared before the outcome is examined, so it resets on success
            // and on every error path.
            IsLoading = false;

            if (response.IsSuccess)
            {
                _navigationService.Remove(this);
                return;
            }

            // Error may be null, and the null-conditional access then falls through to the generic
            // error message. For this specific code, response.Data is inserted into the notice
            // text.
            if (response.Error?.ErrorCode == ErrorCode.NOT_YET_ABLE_TO_CHANGE_ORDER_FILTERING)
            {
                _alertService.ShowMessage(string.Format(
                    Resources.order_filtering_can_not_set, response.Data),
                    Resources.order_filtering_can_not_set_title,
                    MessageBoxImage.Asterisk);
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

    }
}

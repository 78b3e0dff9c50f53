/*
 * Shows the list of pending M-cash transfers and their total for an agent or a partner, and opens
 * the order detail when a transfer is chosen. SetParameters picks the case from the type of the
 * first parameter, sets the title and starts one request that asks for all items at once. Each
 * request sets IsUpdating while it runs, appends the returned items to McashPendingList and copies
 * the server's total. A failed request goes to the API error service instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class McashPendingHistoryViewModel : ManagerViewModelBase
    {
        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IApiErrorService _apiErrorService;

        private string _viewTitle;
        private bool _isUpdating;
        private double? _totalMcashPendingAmount;

        #region Properties

        public string ViewTitle
        {
            get => _viewTitle;
            set => SetProperty(ref _viewTitle, value);
        }

        public bool IsUpdating
        {
            get => _isUpdating;
            set => SetProperty(ref _isUpdating, value);
        }

        public double? TotalMcashPendingAmount
        {
            get => _totalMcashPendingAmount;
            set => SetProperty(ref _totalMcashPendingAmount, value);
        }

        public ObservableCollection<McashTransfer> McashPendingList { get; } = new ObservableCollection<McashTransfer>();

        #endregion

        #region Command

        private ICommand _selectMcashPendingCommand = null;

        public ICommand SelectMcashPendingCommand =>
            _selectMcashPendingCommand ?? (_selectMcashPendingCommand = new RelayCommand<McashTransfer>(SelectMcashPending));

        #endregion

        #region Constructor

        public McashPendingHistoryViewModel(
            IPartnerService partnerService,
            IUserSettingsService userSettingsService,
            INavigationService navigationService,
            IApiErrorService apiErrorService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _apiErrorService = apiErrorService;
        }

        /// <summary>
        /// At run time this constructor throws, so working instances must come from the constructor
        /// that takes the services.
        /// </summary>
        public McashPendingHistoryViewModel()
        {
            if (IsInDesignMode)
            {
                ViewTitle = Resources.mcash_pending_to_partner_history;
                TotalMcashPendingAmount = 32145;
                for (var i = 1; i < 11; i++)
                {
                    var transfer = new McashTransfer
                    {
                        ReferenceNumber = "20160503170631#6709",
                        Amount = 1000 * i,
                        ReceiverName = "홍길동",
                        Description = "일이삼사오육칠팔구십일이삼사오육칠팔구십일이삼사오육칠팔구십",
                        CreatedAt = DateTime.Now
                    };

                    McashPendingList.Add(transfer);
                }
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }
        #endregion

        #region Overridden Methods

        public override void SetParameters(params object[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
            {
                return;
            }

            if (parameters[0] is AgentStats stats)
            {
                // A second parameter narrows an agent's list to one partner. The cast yields null
                // when that parameter is not a long, and then the agent's list is not narrowed.
                long? partnerId = null;

                if (parameters.Length > 1)
                {
                    ViewTitle = Resources.mcash_pending_to_partner_history;
                    partnerId = parameters[1] as long?;
                }
                else
                {
                    ViewTitle = Resources.mcash_pending_history;
                }

                GetAgentPendingList(stats.AgentId, partnerId);
            }
            else if (parameters[0] is PartnerStats next)
            {
                // Parameters of any other type are ignored, so the list stays empty and no request
                // is made.
                ViewTitle = Resources.total_pending;
                GetPartnerPendingList(next.PartnerId);
            }
        }

        #endregion

        #region Private Methods

        private void SelectMcashPending(McashTransfer transfer)
        {
            // Transfers without an order id have no detail page, so selecting them does nothing.
            if (transfer.OrderId == null)
            {
                return;
            }

            _navigationService.NavigateTo(ViewModelType.OrderDetail, transfer.OrderId);
        }

        private async void GetAgentPendingList(long? agentId, long? partnerId)
        {
            IsUpdating = true;

            // Page 0 with a size of int.MaxValue requests every pending transfer in one call, so
            // there is no paging here.
            var response = await _partnerService.GetListAgentMcashPendingAsync(agentId, partnerId, 0, int.MaxValue);
            if (response.IsSuccess)
            {
                // Items are appended without clearing, and the total comes from the server rather
                // than being summed from the list.
                response.Data.Items.ForEach(transfer => { McashPendingList.Add(transfer); });
                TotalMcashPendingAmount = response.Data.TotalPendingAmount;
            }
            else
            {
                // On failure the list and total keep their previous values.
                _apiErrorService.ShowMessage(response.Error);
            }

            IsUpdating = false;
        }

        private async void GetPartnerPendingList(long? partnerId)
        {
            IsUpdating = true;

            // Only an admin passes partnerId. Other managers call the overload without it, so the
            // partner id from the stats is not used for them.
            var response = (_userSettingsService.User.ManagerType == ManagerType.ADMIN)
                ? await _partnerService.GetListPartnerMcashPendingAsync(partnerId, 0, int.MaxValue)
                : await _partnerService.GetListPartnerMcashPendingAsync(0, int.MaxValue);
            if (response.IsSuccess)
            {
                response.Data.Items.ForEach(transfer => { McashPendingList.Add(transfer); });
                TotalMcashPendingAmount = response.Data.TotalPendingAmount;
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }

            IsUpdating = false;
        }

        #endregion
    }
}

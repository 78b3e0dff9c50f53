/*
 * A confirmation popup shown before an agent is removed from an order, either to unassign the
 * order or to reassign it to a pending agent. SetParameters takes the order, the pending agent's
 * name and a reassignment flag. From the order it derives the current agent's name and whether the
 * current user's forced-assignment extra charge should be displayed. The view's buttons share one
 * ConfirmCommand whose boolean parameter is stored before the popup is removed. OnClosing then
 * reports that choice to the opener in a ConfirmMessage, so closing any other way reports false.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class AgentUnassignmentConfirmationViewModel : ManagerViewModelBase
    {
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Defaults to false, so any close that does not go through Confirm tells the opener the
        /// user did not confirm.
        /// </summary>
        private bool _confirmed;

        private Order _order;
        public Order Order { get => _order; set => SetProperty(ref _order, value); }

        private string _assignedAgentName;
        public string AssignedAgentName { get => _assignedAgentName; set => SetProperty(ref _assignedAgentName, value); }

        private string _pendingAgentName;
        public string PendingAgentName { get => _pendingAgentName; set => SetProperty(ref _pendingAgentName, value); }
        
        private bool _isReassignment;
        public bool IsReassignment { get => _isReassignment; set => SetProperty(ref _isReassignment, value); }

        private bool _extraChargedByUser;
        public bool ExtraChargedByUser { get => _extraChargedByUser; set => SetProperty(ref _extraChargedByUser, value); }

        private long? _extraChargeAmount;
        public long? ExtraChargeAmount { get => _extraChargeAmount; set => SetProperty(ref _extraChargeAmount, value); }

        private ForceAssignExtraChargeReason? _extraChargeReason;
        public ForceAssignExtraChargeReason? ExtraChargeReason { get => _extraChargeReason; set => SetProperty(ref _extraChargeReason, value); }

        private ICommand _confirmCommand;
        /// <summary>
        /// A single command serves both answers: the view supplies true or false as the command
        /// parameter.
        /// </summary>
        public ICommand ConfirmCommand => _confirmCommand ??= new RelayCommand<bool>(Confirm);

        public AgentUnassignmentConfirmationViewModel()
        {
            if (IsInDesignMode)
            {
                Order = new Order
                {
                    Number = "20240122235509#7664",
                    OriginLocation = new Location
                    {
                        CompanyName = "샘플버거 강남대로점",
                        Contact = new Contact
                        {
                            PhoneNumber1 = "0212345678"
                        },
                        Address = new OrderAddress
                        {
                            BaseAddress = "서울특별시 강남구 샘플로 100 샘플빌딩 1층 서울특별시 강남구 샘플로 100 샘플빌딩 1층",
                            BunjiAddress = "서울특별시 강남구 샘플동 100 샘플빌딩 1층",
                            RoadAddress = "서울특별시 강남구 샘플동 100 샘플빌딩 1층"
                        }
                    },
                    DestLocation = new Location
                    {
                        CompanyName = "바로배송",
                        Contact = new Contact
                        {
                            Name = "도착지이름",
                            PhoneNumber1 = "0212345678"
                        },
                        Address = new OrderAddress
                        {
                            BaseAddress = "서울특별시 서초구 예시대로 200 예시타워 서울특별시 서초구 예시동 20-1 예시타워",
                            BunjiAddress = "서울특별시 서초구 예시동 20-1 예시타워",
                            RoadAddress = "서울특별시 서초구 예시대로 200 예시타워"
                        }
                    }
                };

                // Sample values for the designer only.
                IsReassignment = false;
                ExtraChargedByUser = true;
                ExtraChargeAmount = 5000;
                ExtraChargeReason = ForceAssignExtraChargeReason.NotEnoughAgent;
                AssignedAgentName = "마동석라이더";
            }
        }

        public AgentUnassignmentConfirmationViewModel(
            IUserSettingsService userSettingsService,
            INavigationService navigationService)
        {
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
        }

        public override void SetParameters(params object[] parameters)
        {
            // Requires at least three entries, and each one is applied only when its type matches.
            if (parameters is { Length: > 2 })
            {
                if (parameters[0] is Order order)
                {
                    Order = order;
                    // An order with no agent yields a null name rather than an exception.
                    AssignedAgentName = order.Agent?.Name;
                    // The charge is shown only when all three conditions hold: the order was
                    // extra-charged by a partner, the user may see extra charges, and the user's
                    // current partner is the order's monitoring partner. A missing current partner
                    // gives a null Id, which fails the match against a non-null partner id.
                    ExtraChargedByUser = order.IsExtraChargedByPartner &&
                                         _userSettingsService.User.HasExtraChargePermission &&
                                         _userSettingsService.User.CurrentPartner?.Id == order.MonitoringPartnerId;
                    // When the charge is not the user's, ExtraChargeAmount and ExtraChargeReason
                    // are left as they were. On a fresh instance that means null.
                    if (ExtraChargedByUser)
                    {
                        // Keeps null as null. Otherwise the explicit cast to long drops any
                        // fractional part toward zero, so 5000 stays 5000.
                        ExtraChargeAmount = order.ForceAssignExtraChargeAmount == null ? 
                            null : 
                            (long) order.ForceAssignExtraChargeAmount.Value;
                        ExtraChargeReason = order.ForceAssignExtraChargeReason;
                    }
                }

                if (parameters[1] is string pendingAgentName)
                {
                    PendingAgentName = pendingAgentName;
                }

                if (parameters[2] is bool isReassignment)
                {
                    IsReassignment = isReassignment;
                }
            }
        }

        protected override void OnClosing(CancelEventArgs args)
        {
            base.OnClosing(args);
            // The token is the opener's type name. The payload is whatever Confirm stored, or
            // false if Confirm never ran.
            WeakReferenceMessenger.Default.Send(new ConfirmMessage(_confirmed), CallViewModelType.Name);
        }

        private void Confirm(bool confirmed)
        {
            // Stored before Remove so that the closing message carries the user's choice.
            _confirmed = confirmed;
            _navigationService.Remove(this);
        }
    }
}

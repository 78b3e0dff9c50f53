/*
 * A confirmation popup for assigning an agent to an order, with an optional partner extra charge.
 * The opener passes the order, the agent name and whether an extra charge may be offered through
 * SetParameters, and the view binds to these along with the editable ExtraCharge. Assign validates
 * the charge when it is both offered and applied, copies it into _result, and removes the popup.
 * When the popup closes, OnClosing sends _result back to the opener in a
 * PartnerExtraChargeMessage. Because _result is set only by a successful Assign, the opener
 * receives null when the user cancels.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.ViewModel.Message;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class AgentAssignmentConfirmationViewModel : ManagerViewModelBase
    {
        private readonly IAlertService _alertService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Starts as a fresh instance so the view and Assign can read IsApplied, Amount and Reason
        /// without a null check, even if the opener never replaces it.
        /// </summary>
        private PartnerExtraCharge _extraCharge = new PartnerExtraCharge();

        /// <summary>
        /// Stays null unless Assign gets past validation, so a null payload in the closing message
        /// means the popup was dismissed without assigning.
        /// </summary>
        private PartnerExtraCharge _result;

        private Order _order;
        public Order Order { get => _order; set => SetProperty(ref _order, value); }

        private string _agentName;
        public string AgentName { get => _agentName; set => SetProperty(ref _agentName, value); }

        private bool _extraChargeApplicable;
        public bool ExtraChargeApplicable { get => _extraChargeApplicable; set => SetProperty(ref _extraChargeApplicable, value); }

        public PartnerExtraCharge ExtraCharge { get => _extraCharge; set => SetProperty(ref _extraCharge, value); }

        private ICommand _assignCommand;
        public ICommand AssignCommand => _assignCommand ??= new RelayCommand(Assign);

        private ICommand _cancelCommand;
        public ICommand CancelCommand => _cancelCommand ??= new RelayCommand(Close);

        public AgentAssignmentConfirmationViewModel()
        {
            // At runtime this constructor sets nothing, and the services stay null. The sample
            // order is built only for the designer.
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
                AgentName = "홍길동";
                ExtraChargeApplicable = true;
            }
        }

        /// <summary>
        /// Runtime constructor. Order, AgentName and ExtraChargeApplicable stay unset until
        /// SetParameters is called.
        /// </summary>
        public AgentAssignmentConfirmationViewModel(IAlertService alertService, INavigationService navigationService)
        {
            _alertService = alertService;
            _navigationService = navigationService;
        }

        public override void SetParameters(params object[] parameters)
        {
            // Needs at least three entries, and with fewer no property changes. Each entry is
            // type-checked on its own, so (order, null, true) sets Order and ExtraChargeApplicable
            // but leaves AgentName, because null never matches the string pattern.
            if (parameters is { Length: > 2 })
            {
                if (parameters[0] is Order order)
                {
                    Order = order;
                }

                if (parameters[1] is string agentName)
                {
                    AgentName = agentName;
                }

                if (parameters[2] is bool extraChargeApplicable)
                {
                    ExtraChargeApplicable = extraChargeApplicable;
                }
            }
        }

        protected override void OnClosing(CancelEventArgs args)
        {
            base.OnClosing(args);
            // The token is the opener's type name, so only recipients registered under that name
            // get the result. The payload is null when Assign never completed.
            WeakReferenceMessenger.Default.Send(new PartnerExtraChargeMessage(_result), CallViewModelType.Name);
        }

        private void Assign()
        {
            // Validation runs only when the charge is both offered and switched on. On failure,
            // the first error is shown and the method returns, so the popup stays open with the
            // user's input intact.
            if (ExtraChargeApplicable && ExtraCharge.IsApplied && !ExtraCharge.Validate())
            {
                _alertService.ShowMessage(
                    ExtraCharge.GetFirstErrorMessage(),
                    Properties.Resources.error,
                    MessageBoxImage.None,
                    MessageBoxButton.OK);
                
                return;
            }

            // Copies into a new object rather than handing back the bound ExtraCharge. Amount and
            // Reason are forced to null when the charge is off, so a typed amount of 3000 with
            // IsApplied false yields Amount null.
            _result = new PartnerExtraCharge
            {
                IsApplied = ExtraCharge.IsApplied,
                Amount = ExtraCharge.IsApplied ? ExtraCharge.Amount : null,
                Reason = ExtraCharge.IsApplied ? ExtraCharge.Reason : null
            };
            
            // _result is assigned before Close so that the closing message carries it.
            Close();
        }

        private void Close()
        {
            // Removes this particular popup instance through the navigation service.
            _navigationService.Remove(this);
        }
    }
}

using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.PushNotification;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Infrastructure.Service.Interface
{
    public delegate void OrderCreatedEventHandler();
    public delegate void McashBalanceChangedEventHandler();
    /// <summary>
    /// reason is null when the delay was cleared (time None) or the reason text matched nothing.
    /// </summary>
    public delegate void PartnerPickupDelayChangedEventHandler(PickupDelayTime time, PickupDelayReason? reason);
    public delegate void WeatherExtraChargeSetEventHandler(bool on);
    public delegate void WeatherExtraChargePolicyChangedEventHandler();

    public delegate void EnforcedAssignmentConfirmedEventHandler(EnforcedAssignmentConfirmMessage message);
    /// <summary>
    /// pending is true for PartnerPendingOccurred and false for McashChangedDueToEnforcedAssignment.
    /// </summary>
    public delegate void EnforcedAssignmentMcashPendingOccurredEventHandler(EnforcedAssignmentMcashPendingMessage message, bool pending);

    public delegate void McashAdjustmentSchedulerCreatedEventHandler(McashAdjustmentSchedulerMessage message);
    public delegate void McashAdjustmentSchedulerConfirmedEventHandler(McashAdjustmentSchedulerMessage message);

    public delegate void OrderFilteringChangedEventHandler(OrderFiltering filtering);

    public delegate void PaymentDepositUpdatedEventHandler(long deposit);

    public delegate void PreemptiveAssignmentPolicyChangedEventHandler(PreemptiveAssignmentPolicy policy);
    public delegate void PreemptiveAssignmentChangedEventHandler(PreemptiveAssignment assignment);

    public delegate void OverloadStatusChangedEventHandler();

    /// <summary>
    /// Real-time push events. Handlers are raised on whichever thread the push callback runs on.
    /// </summary>
    public interface INotificationService
    {
        event OrderCreatedEventHandler OrderCreated;
        event McashBalanceChangedEventHandler McashBalanceChanged;
        event PartnerPickupDelayChangedEventHandler PartnerPickupDelayChanged;
        event WeatherExtraChargeSetEventHandler WeatherExtraChargeSet;
        event WeatherExtraChargePolicyChangedEventHandler WeatherExtraChargePolicyChanged;

        event EnforcedAssignmentConfirmedEventHandler EnforcedAssignmentConfirmed;
        event EnforcedAssignmentMcashPendingOccurredEventHandler EnforcedAssignmentMcashPendingOccurred;

        event McashAdjustmentSchedulerCreatedEventHandler McashAdjustmentSchedulerCreated;
        event McashAdjustmentSchedulerConfirmedEventHandler McashAdjustmentSchedulerConfirmed;

        event OrderFilteringChangedEventHandler OrderFilteringChanged;

        event PaymentDepositUpdatedEventHandler PaymentDepositUpdated;

        event PreemptiveAssignmentPolicyChangedEventHandler PreemptiveAssignmentPolicyChanged;
        event PreemptiveAssignmentChangedEventHandler PreemptiveAssignmentChanged;

        event OverloadStatusChangedEventHandler OverloadStatusChanged;

        /// <summary>
        /// Stores the connection settings only; nothing connects until Subscribe.
        /// </summary>
        void Setup(string userId, string subscribeKey, string cipherKey, string publishKey, bool secure);

        void Subscribe(params string[] channels);

        /// <summary>
        /// Takes effect only once the connection has been reported as connected.
        /// </summary>
        void Unsubscribe();

        void CleanUp();
    }
}

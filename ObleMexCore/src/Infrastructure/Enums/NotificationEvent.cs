namespace ObleMex.Core.Infrastructure.Enums
{
    /// <summary>
    /// Push event types. The eventType text of a message is read by member name (JSON enum
    /// parsing, case-insensitive), so a renamed member no longer matches what the server sends.
    /// </summary>
    public enum NotificationEvent
    {
        OrderCreated,
        McashEventDetected,
        PartnerPickupDelaySet,
        PartnerPickupDelayUnset,
        WeatherExtraChargeOn,
        WeatherExtraChargeOff,
        WeatherExtraChargePolicy,
        EnforcedAssignmentConfirm,
        PartnerPendingOccurred,
        McashChangedDueToEnforcedAssignment,
        McashAdjustmentSchedulerCreated,
        McashAdjustmentSchedulerAcceptance,
        PartnerOrderFiltering,
        PaymentDepositUpdated,
        PreemptiveAssignmentPolicyChanged,
        PreemptiveAssignmentChanged,
        OverloadStatusChanged,
    }
}

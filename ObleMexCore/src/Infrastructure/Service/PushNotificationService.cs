/*
 * Receives push messages from a PubnubConnector that each instance creates for itself, and raises
 * them again as typed .NET events. The constructor attaches OnMessageReceived to the connector's
 * MessageReceived event, and Setup, Subscribe, Unsubscribe and CleanUp pass their calls straight
 * to that same connector. OnMessageReceived picks a case by the message's EventType. Cases that
 * carry a payload turn the string form of message.Message into a DTO and then into a domain model
 * through Map and Mapper. When that result is null, no event is raised. Subscribers run
 * synchronously inside the message callback, and an event with no subscribers is skipped through
 * the null-conditional Invoke.
 */
using System;

using log4net;

using Newtonsoft.Json;

using TorviVex.Model.PushNotification;

using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.PushNotification;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Infrastructure.Model;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Infrastructure.Service
{
    /// <summary>
    /// Turns raw push messages into typed events. Event types not listed in the switch are logged
    /// and then ignored.
    /// </summary>
    public class PushNotificationService : INotificationService
    {
        /// <summary>
        /// One static logger is shared by every instance, so debug lines from all instances go to
        /// the same category.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PushNotificationService));

        public event OrderCreatedEventHandler OrderCreated;
        public event McashBalanceChangedEventHandler McashBalanceChanged;
        public event PartnerPickupDelayChangedEventHandler PartnerPickupDelayChanged;
        public event WeatherExtraChargeSetEventHandler WeatherExtraChargeSet;
        public event WeatherExtraChargePolicyChangedEventHandler WeatherExtraChargePolicyChanged;

        public event EnforcedAssignmentConfirmedEventHandler EnforcedAssignmentConfirmed;
        public event EnforcedAssignmentMcashPendingOccurredEventHandler EnforcedAssignmentMcashPendingOccurred;

        public event McashAdjustmentSchedulerCreatedEventHandler McashAdjustmentSchedulerCreated;
        public event McashAdjustmentSchedulerConfirmedEventHandler McashAdjustmentSchedulerConfirmed;

        public event OrderFilteringChangedEventHandler OrderFilteringChanged;

        public event PaymentDepositUpdatedEventHandler PaymentDepositUpdated;

        public event PreemptiveAssignmentPolicyChangedEventHandler PreemptiveAssignmentPolicyChanged;
        public event PreemptiveAssignmentChangedEventHandler PreemptiveAssignmentChanged;

        public event OverloadStatusChangedEventHandler OverloadStatusChanged;

        /// <summary>
        /// Field initializers run before the constructor body, so the connector already exists when
        /// the constructor attaches its handler.
        /// </summary>
        private readonly PubnubConnector _pubnubConnector = new PubnubConnector();

        public PushNotificationService()
        {
            // The handler is attached once here, and the shown CleanUp does not detach it.
            _pubnubConnector.MessageReceived += OnMessageReceived;
        }
        
        /// <summary>
        /// The arguments are passed on unchanged, and no validation happens at this level.
        /// </summary>
        public void Setup(string userId, string subscribeKey, string cipherKey, string publishKey, bool secure)
        {
            _pubnubConnector.Setup(userId, subscribeKey, cipherKey, publishKey, secure);
        }

        /// <summary>
        /// With params, callers can pass one channel name, several names or an existing array, and
        /// the connector gets them as one array.
        /// </summary>
        public void Subscribe(params string[] channels)
        {
            _pubnubConnector.Subscribe(channels);
        }

        public void Unsubscribe()
        {
            _pubnubConnector.Unsubscribe();
        }

        public void CleanUp()
        {
            // Unsubscribes before tearing the client down. This only takes effect while the
            // connection is reported as connected.
            _pubnubConnector.Unsubscribe();
            _pubnubConnector.CleanUp();
        }

        private void OnMessageReceived(PubnubMessageResult message)
        {
            // Logs every message before dispatch, including the ones no case handles.
            _logger.Debug($"PUSH[{message.EventType}, {message.TransactionId}] >> {message.DisplayMessage}");

            // There is no default case, so an EventType with no case does nothing after the debug
            // log line above.
            switch (message.EventType)
            {
                case NotificationEvent.OrderCreated:
                    OrderCreated?.Invoke();
                    break;

                case NotificationEvent.McashEventDetected:
                    McashBalanceChanged?.Invoke();
                    break;

                case NotificationEvent.PartnerPickupDelaySet:
                    // Unlike the later payload cases, this one does not go through Map or
                    // Mapper.Map. The DTO's fields are read directly.
                    var pickupDelay = JsonConvert.DeserializeObject<PartnerPickupDelaySetMessageDto>(message.Message?.ToString());
                    // The delay value is parsed as a name or numeric string into PickupDelayTime.
                    // Values that are null or cannot be parsed drop the message without raising
                    // the event.
                    if (pickupDelay != null && Enum.TryParse(pickupDelay.PickupDelayAtInMinutes?.ToString(), out PickupDelayTime time))
                    {
                        // The reason text is turned into a PickupDelayReason by matching
                        // descriptions in Mapper.DescriptionToEnum. That happens only once the
                        // delay has parsed.
                        var reason = Mapper.DescriptionToEnum<PickupDelayReason>(pickupDelay.PickupDelayReason);
                        // Enum.TryParse also accepts numeric strings that match no named member.
                        // For example, a delay of 7 minutes becomes the string "7" and passes as
                        // (PickupDelayTime)7 even if no member has that value.
                        PartnerPickupDelayChanged?.Invoke(time, reason);
                    }
                    break;

                case NotificationEvent.PartnerPickupDelayUnset:
                    // An unset message is reported as a delay of None with a null reason, so
                    // subscribers have to accept a null reason.
                    PartnerPickupDelayChanged?.Invoke(PickupDelayTime.None, null);
                    break;

                case NotificationEvent.WeatherExtraChargeOn:
                    WeatherExtraChargeSet?.Invoke(true);
                    break;

                case NotificationEvent.WeatherExtraChargeOff:
                    WeatherExtraChargeSet?.Invoke(false);
                    break;

                case NotificationEvent.WeatherExtraChargePolicy:
                    WeatherExtraChargePolicyChanged?.Invoke();
                    break;

                case NotificationEvent.EnforcedAssignmentConfirm:
                    // Map turns the payload into the DTO and then into the domain type. A null
                    // payload or a payload deserializing to null gives null, and the check below
                    // then suppresses the event.
                    var enforcedConfirmMessage = Map<EnforcedAssignmentConfirmMessageDto, EnforcedAssignmentConfirmMessage>(message.Message?.ToString());
                    if (enforcedConfirmMessage != null)
                    {
                        EnforcedAssignmentConfirmed?.Invoke(enforcedConfirmMessage);
                    }
                    break;

                case NotificationEvent.PartnerPendingOccurred:
                // Both event types share one case, because they carry the same DTO and go to the
                // same handler.
                case NotificationEvent.McashChangedDueToEnforcedAssignment:
                    var enforcedPendingMessage = Map<EnforcedAssignmentMcashPendingMessageDto, EnforcedAssignmentMcashPendingMessage>(message.Message?.ToString());
                    if (enforcedPendingMessage != null)
                    {
                        // Both event types share one payload shape. The flag is true only for
                        // PartnerPendingOccurred.
                        EnforcedAssignmentMcashPendingOccurred?.Invoke(enforcedPendingMessage, (message.EventType == NotificationEvent.PartnerPendingOccurred));
                    }
                    break;

                case NotificationEvent.McashAdjustmentSchedulerCreated:
                    // The created and acceptance cases use the same DTO and model types. Only the
                    // event they raise differs.
                    var createdMcashAdjustScheduler = Map<McashAdjustmentSchedulerMessageDto, McashAdjustmentSchedulerMessage>(message.Message?.ToString());
                    if (createdMcashAdjustScheduler != null)
                    {
                        McashAdjustmentSchedulerCreated?.Invoke(createdMcashAdjustScheduler);
                    }
                    break;

                case NotificationEvent.McashAdjustmentSchedulerAcceptance:
                    var confirmedMcashAdjustScheduler = Map<McashAdjustmentSchedulerMessageDto, McashAdjustmentSchedulerMessage>(message.Message?.ToString());
                    if (confirmedMcashAdjustScheduler != null)
                    {
                        McashAdjustmentSchedulerConfirmed?.Invoke(confirmedMcashAdjustScheduler);
                    }
                    break;

                case NotificationEvent.PartnerOrderFiltering:
                    var filteringChange = Map<OrderFilteringMessageDto, OrderFiltering>(message.Message?.ToString());
                    if (filteringChange != null)
                        OrderFilteringChanged?.Invoke(filteringChange);
                    break;

                case NotificationEvent.PaymentDepositUpdated:
                    var payment = Map<PaymentDepositUpdatedMessageDto, PaymentDepositUpdatedMessage>(message.Message?.ToString());
                    // Subscribers get only the Value property of the mapped message, not the whole
                    // message object.
                    if (payment != null)
                        PaymentDepositUpdated?.Invoke(payment.Value);
                    break;

                case NotificationEvent.PreemptiveAssignmentPolicyChanged:
                    var preemptPolicy = Map<PreemptiveAssignmentPolicyMessageDto, PreemptiveAssignmentPolicy>(message.Message?.ToString());
                    if (preemptPolicy != null)
                        PreemptiveAssignmentPolicyChanged?.Invoke(preemptPolicy);
                    break;

                case NotificationEvent.PreemptiveAssignmentChanged:
                    var preemptAssignment = Map<PreemptiveAssignmentMessageDto, PreemptiveAssignment>(message.Message?.ToString());
                    if (preemptAssignment != null)
                        PreemptiveAssignmentChanged?.Invoke(preemptAssignment);
                    break;

                case NotificationEvent.OverloadStatusChanged:
                    // Like OrderCreated and McashBalanceChanged, this event has no arguments. The
                    // payload, if any, is not read.
                    OverloadStatusChanged?.Invoke();
                    break;
            }
        }

        /// <summary>
        /// Returns the default value for a null payload or one that deserializes to null. Malformed
        /// JSON throws out of the message callback rather than returning the default.
        /// </summary>
        private TDestination Map<TSource, TDestination>(string message)
        {
            // Returning early means a null payload is never passed to JsonConvert.
            if (message == null)
                return default(TDestination);

            // The payload is first shaped as the wire DTO TSource. Only a non-null DTO reaches
            // Mapper.Map, which builds the TDestination the event handlers receive.
            var src = JsonConvert.DeserializeObject<TSource>(message);
            if (src != null)
                return Mapper.Map<TDestination>(src);
            else
                return default(TDestination);
        }
    }
}

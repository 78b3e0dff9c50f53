/*
 * Fetches an order's event history from the monitoring API and turns each raw event into a display
 * row. Each row has a localized event name, a user group and name, and parallel Before and After
 * lists of text lines. FindOrderEventsAsync makes one API call and maps any returned list through
 * MakeOrderHistory; a null result becomes an unsuccessful response with no data. MakeOrderHistory
 * first rewrites the user shown for two group names, then fills the lists from the fields that
 * matter to the parsed event type. The only shared state is the injected API client, set once in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using TorviVex.Api.Interface;
using TorviVex.Model.MonitoringService;

namespace ObleMex.Core.Application.Service
{
    public class MonitoringService : IMonitoringService
    {
        /// <summary>
        /// Group names are matched exactly, case-sensitively, against the event's user group in
        /// MakeOrderHistory; the two constants below are the replacement values shown for them.
        /// </summary>
        private const string MccGroupName = "MCC";
        private const string RalnolinGroupName = "관리자";
        private const string ObdeZoName = "한결";
        private const string RalnolinName = "다온";


        /// <summary>
        /// This is the sole dependency, assigned only in the constructor, so one instance uses the
        /// same client for every call.
        /// </summary>
        private readonly IMonitoringServiceApi _monitoringServiceApi;

        public MonitoringService(IMonitoringServiceApi monitoringServiceApi)
        {
            _monitoringServiceApi = monitoringServiceApi;
        }

        [Auth]
        public async Task<IApiResponse<IEnumerable<OrderEvent>>> FindOrderEventsAsync(long orderId, int? page, int? size)
        {
            // Passes the order id and paging and leaves the three other filters null; a null page
            // or size is forwarded as null.
            var orderHistories = await _monitoringServiceApi.FindOrderEventsAsync(orderId, null, null, null, page, size);

            // Success only means the API returned a list, so an empty list is still success with
            // an empty sequence. The Select is deferred: MakeOrderHistory runs when the caller
            // enumerates the data, and again on each enumeration.
            return new ApiResponse<IEnumerable<OrderEvent>>(
                orderHistories != null,
                null,
                orderHistories?.Select(MakeOrderHistory)
            );
        }

        /// <summary>
        /// Converts one raw event into an OrderEvent with new Before and After lists that callers
        /// show side by side. The two lists may be empty and need not have the same length.
        /// </summary>
        private OrderEvent MakeOrderHistory(
            MonitoringServiceOrderEventRes history
        )
        {
            // When StringToEnum yields null for the type string, the event falls back to OTHER and
            // goes through the generic field-by-field branch below.
            var type = Mapper.StringToEnum<OrderEventType>(history.Type) ?? OrderEventType.OTHER;

            var userGroup = history.User?.GroupName;
            var userName = history.User?.Name;

            // For the MCC group, both the shown group and name become ObdeZoName. For the
            // RalnolinGroupName group, only the name is replaced, with RalnolinName. Any other
            // group, including null, keeps the API values.
            switch (userGroup)
            {
                case MccGroupName:
                    userGroup = userName = ObdeZoName;
                    break;
                case RalnolinGroupName:
                    userName = RalnolinName;
                    break;
            }

            // EventName starts as the type's localized description; several branches below
            // overwrite it.
            var result = new OrderEvent
            {
                CreatedAt = history.CreatedAt,
                UserGroup = userGroup,
                UserName = userName,
                EventName = type.GetLocalizedDescription(),
                Before = new List<string>(),
                After = new List<string>()
            };

            switch (type)
            {
                case OrderEventType.ADDRESS_CHANGED:
                    // The origin block is keyed on the before address only, so a missing after
                    // address still adds an After line with an empty address, keeping the pair
                    // aligned.
                    if (history.OriginAddressBefore != null)
                    {
                        result.Before.Add($"{Properties.Resources.origin}: {history.OriginAddressBefore.FullAddress}");
                        result.After.Add($"{Properties.Resources.origin}: {history.OriginAddressAfter?.FullAddress}");
                    }

                    // The destination change adds only an After line with no address text, so from
                    // here Before can be shorter than After.
                    if (history.DestAddressAfter != null)
                    {
                        result.After.Add(
                            $"{Properties.Resources.dest_location_address} {Properties.Resources.change}");
                    }

                    // Distance is rounded to two places, so a before value of 3.456 shows as
                    // 3.46km; a null after value prints as 0 through GetValueOrDefault.
                    if (history.DistanceBefore != null)
                    {
                        result.Before.Add($"{Properties.Resources.distance}: {Math.Round((double)history.DistanceBefore, 2)}km");
                        result.After.Add($"{Properties.Resources.distance}: {Math.Round(history.DistanceAfter.GetValueOrDefault(), 2)}km");
                    }

                    // N0 formats with group separators and no decimals, so 12500 appears as 12,500
                    // followed by the currency suffix; the separator follows the current culture.
                    if (history.DeliveryFeeBefore != null)
                    {
                        result.Before.Add($"{Properties.Resources.partner}{Properties.Resources.fee_changed}: {history.DeliveryFeeBefore:N0}원");
                        result.After.Add($"{Properties.Resources.partner}{Properties.Resources.fee_changed}: {history.DeliveryFeeAfter.GetValueOrDefault():N0}원");
                    }

                    if (history.PrimeDeliveryFeeBefore != null)
                    {
                        result.Before.Add($"{Properties.Resources.store}{Properties.Resources.fee_changed}: {history.PrimeDeliveryFeeBefore:N0}원");
                        result.After.Add($"{Properties.Resources.store}{Properties.Resources.fee_changed}: {history.PrimeDeliveryFeeAfter.GetValueOrDefault():N0}원");
                    }

                    break;
                case OrderEventType.ORDER_ASSIGNED:
                    // Only the new agent is listed, as the name followed by the phone in
                    // parentheses; an assignment adds no Before line.
                    if (history.AgentAfter != null)
                    {
                        result.After.Add(
                            $"{Properties.Resources.agent}: {history.AgentAfter.Name}({history.AgentAfter.Phone})");
                    }

                    break;
                case OrderEventType.ORDER_DELIVERED:
                    // A delivery flagged as a return request is relabeled; a null or false flag
                    // keeps the default name.
                    if (history.ReturnRequested == true)
                    {
                        result.EventName = Properties.Resources.return_delivered;
                    }

                    break;
                case OrderEventType.ORDER_PICKED_UP:
                    // The condition tests only the expected time, so a null minutes value prints
                    // as blank before the time shown as hours and minutes.
                    if (history.DeliveryExpectedAtAfter != null)
                    {
                        result.After.Add($"{Properties.Resources.expect_completed_at}: {history.DeliveryExpectedAtInMinutesAfter}분({(DateTime)history.DeliveryExpectedAtAfter:HH:mm})");
                    }

                    break;
                case OrderEventType.ORDER_SUBMITTED:
                    // The lead time is the minutes between CreatedAt and the requested pickup,
                    // rounded; created at 10:00 and requested for 10:25 gives 25 followed by
                    // (10:25).
                    if (history.RequestedPickUpAtAfter is DateTime requestedPickUpAt)
                    {
                        result.After.Add($"{Properties.Resources.request_picked_up_at}: {Math.Round((requestedPickUpAt - history.CreatedAt).Value.TotalMinutes)}분({history.RequestedPickUpAtAfter:HH:mm})");
                    }

                    if (history.PartnerPickupDelayAtInMinutes != null)
                    {
                        result.After.Add($"{Properties.Resources.pickup_possibletime}: {history.PartnerPickupDelayAtInMinutes}분");
                    }

                    // Only a non-blank origin order number marks the submission as a redelivery.
                    if (string.IsNullOrWhiteSpace(history.RedeliveryOriginOrderNumber) == false)
                    {
                        result.After.Add($"{Properties.Resources.redelivery}({Properties.Resources.origin_delivery}: {history.RedeliveryOriginOrderNumber})");
                    }

                    break;
                case OrderEventType.OTHER:
                    // In the generic branch most pairs are keyed on the after value alone, so an
                    // absent before value prints as blank.
                    if (history.OriginNameAfter != null)
                    {
                        result.Before.Add($"{Properties.Resources.origin_location}: {history.OriginNameBefore}");
                        result.After.Add($"{Properties.Resources.origin_location}: {history.OriginNameAfter}");
                    }

                    if (history.OriginPhoneAfter != null)
                    {
                        result.Before.Add($"{Properties.Resources.origin_location_phone_number}: {history.OriginPhoneBefore}");
                        result.After.Add($"{Properties.Resources.origin_location_phone_number}: {history.OriginPhoneAfter}");
                    }

                    // A destination phone change is reported without the numbers, and only on the
                    // After side.
                    if (history.DestPhoneAfter != null || history.DestPhoneBefore != null)
                    {
                        result.After.Add($"{Properties.Resources.dest_location_phone_number} {Properties.Resources.change}");
                    }

                    if (history.AgentBefore != null)
                    {
                        result.Before.Add(
                            $"{Properties.Resources.agent}: {history.AgentBefore.Name}({history.AgentBefore.Phone})");
                    }

                    if (history.AgentAfter != null)
                    {
                        result.After.Add(
                            $"{Properties.Resources.agent}: {history.AgentAfter.Name}({history.AgentAfter.Phone})");
                    }

                    // Both sides are parsed into the pay method enum and localized, but only the
                    // after value is tested first.
                    if (history.BillingAmountPayMethodAfter != null)
                    {
                        result.Before.Add(
                            $"{Properties.Resources.applicant_payment_method}: {Mapper.StringToEnum<BillingAmountPayMethod>(history.BillingAmountPayMethodBefore).GetLocalizedDescription()}");
                        result.After.Add(
                            $"{Properties.Resources.applicant_payment_method}: {Mapper.StringToEnum<BillingAmountPayMethod>(history.BillingAmountPayMethodAfter).GetLocalizedDescription()}");
                    }

                    if (history.ClientChargeAfter != null)
                    {
                        result.Before.Add(
                            $"{Properties.Resources.cargo_payment}: {history.ClientChargeBefore:N0}원");
                        result.After.Add(
                            $"{Properties.Resources.cargo_payment}: {history.ClientChargeAfter:N0}원");
                    }

                    // The statuses are compared as strings, so any difference, including null
                    // against a value, adds a status line pair.
                    if (history.OrderStatusBefore != history.OrderStatusAfter)
                    {
                        result.Before.Add(
                            $"{Properties.Resources.order_status}: {Mapper.StringToEnum<OrderStatus>(history.OrderStatusBefore).GetLocalizedDescription()}");
                        result.After.Add(
                            $"{Properties.Resources.order_status}: {Mapper.StringToEnum<OrderStatus>(history.OrderStatusAfter)?.GetLocalizedDescription()}");
                    }

                    if (history.RequestedPickUpAtAfter is DateTime requestedPickUpAt1)
                    {
                        // Only the after value is tested here; a missing before value prints as
                        // an empty time.
                        result.Before.Add(
                            $"{Properties.Resources.pickup_delay_at}: {history.RequestedPickUpAtBefore:HH:mm}");
                        result.After.Add(
                            $"{Properties.Resources.pickup_delay_at}: {history.RequestedPickUpAtAfter:HH:mm}");
                    }

                    // Unlike the submitted branch, the delay minutes here go through a localized
                    // format string.
                    if (history.PartnerPickupDelayAtInMinutes != null)
                    {
                        result.After.Add(
                            $"{Properties.Resources.pickup_possibletime}: {string.Format(Properties.Resources.string_format_added_delay_time_short, history.PartnerPickupDelayAtInMinutes)}");
                    }

                    // Only the presence of these two timestamps matters; their values are not
                    // printed.
                    if (history.PickupAvailableAt is DateTime pickupAvailableAt)
                    {
                        result.After.Add(Properties.Resources.productReady);
                    }

                    if (history.CancelPickupAvailableAt is DateTime cancelPickupAvailableAt)
                    {
                        result.After.Add(Properties.Resources.productReadyCancel);
                    }

                    if (history.DeliveryMessageAfter != null)
                    {
                        result.Before.Add(
                            $"{Properties.Resources.delivery_message}: {history.DeliveryMessageBefore}");
                        result.After.Add(
                            $"{Properties.Resources.delivery_message}: {history.DeliveryMessageAfter}");
                    }

                    // A pickup delay relabels the event. The Before line appears only when a
                    // previous delay in minutes exists.
                    if (history.PickUpDelayInMinutesAfter != null)
                    {
                        if (history.PickUpDelayInMinutesBefore != null)
                        {
                            result.Before.Add($"{Properties.Resources.picked_up_delay}: {history.PickUpDelayInMinutesBefore}분({history.PickUpDelayBefore.Value:HH:mm})");
                        }

                        result.After.Add(
                            $"{Properties.Resources.picked_up_delay}: {history.PickUpDelayInMinutesAfter}분({history.PickUpDelayAfter.Value:HH:mm})");
                        result.EventName = OrderEventType.PICKUPDELAY.GetLocalizedDescription();
                    }

                    // These checks run after the pickup-delay relabel, so when several apply the
                    // last one wins: a canceled overload charge overrides a created one, which
                    // overrides the pickup-delay name.
                    if (history.OverloadExtraChargeCreatedAt != null)
                    {
                        result.EventName = OrderEventType.OVERLOAD_ORDER_CREATED.GetLocalizedDescription();
                    }

                    if (history.OverloadExtraChargeCanceledAt != null)
                    {
                        result.EventName = Properties.Resources.overload_canceled;
                    }

                    break;

                // Both payment events share one rendering, and nothing is added unless
                // PaymentsBefore is non-null. Each list becomes one line per payment, joined with
                // newlines, so payments of 10000 and 5000 give two lines ending in 10,000 and
                // 5,000. An empty list shows the localized empty marker.
                case OrderEventType.PAYMENT_MADE:
                case OrderEventType.PAYMENT_CANCELLED:
                    if (history.PaymentsBefore != null)
                    {
                        var before = !history.PaymentsBefore.Any()
                            ? Properties.Resources.empty
                            : string.Join("\n", history.PaymentsBefore
                                ?.Select(e =>
                                    $"{Mapper.StringToEnum<MonitoringPayMethod>(e.PayMethod).GetLocalizedDescription()} {e.Amount:N0}원"));

                        // PaymentsAfter is only checked for emptiness after PaymentsBefore was
                        // found non-null. A null after list shows the empty marker.
                        var after = history.PaymentsAfter?.Any() != true
                            ? Properties.Resources.empty
                            : string.Join("\n", history.PaymentsAfter
                                ?.Select(e =>
                                    $"{Mapper.StringToEnum<MonitoringPayMethod>(e.PayMethod).GetLocalizedDescription()} {e.Amount:N0}원"));

                        result.Before.Add($"{Properties.Resources.payment_history}: {before}");
                        result.After.Add($"{Properties.Resources.payment_history}: {after}");
                    }

                    break;
                case OrderEventType.REDELIVERY_ORDER_CREATED:
                    // Creating a redelivery always adds one After line with the new order number,
                    // even when that number is null.
                    result.After.Add(
                        $"{Properties.Resources.redelivery_requested}({history.RedeliveryOrderNumber})");
                    break;
            }

            // Event types without a case here, such as PICKUPDELAY, return the row with empty
            // Before and After lists.
            return result;
        }
    }
}

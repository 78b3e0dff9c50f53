/*
 * Converts external order, agent, payment and geo DTOs and service responses into core domain
 * models, and filter models into service request objects. Most maps are one-to-one; the order map
 * renames members, flattens nested values and turns the channel string into an enum. Its AfterMap
 * step then edits the finished Order: SetOrderFeeDetails removes fees the current caller may not
 * see, and a display delivery type is chosen. That step reads Agent and IsDirectDelivery, so it
 * depends on the member mappings having already filled them.
 */
using AutoMapper;
using TorviVex.Model.Geo;
using TorviVex.Model.Order;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;


namespace ObleMex.Core.Application.Mapping
{
    public class OrderProfile : Profile
    {
        public OrderProfile()
        {
            // A blank or whitespace-only Ri becomes null, so the domain side sees either null or a
            // non-blank value.
            CreateMap<TorviVex.Model.OrderAddressDto, OrderAddress>()
                .ForMember(d => d.Ri, opt => opt.MapFrom(s => string.IsNullOrWhiteSpace(s.Ri) ? null : s.Ri));

            CreateMap<AssignedAgentDto, AssignedAgent>()
                .ForMember(d => d.Number, opt => opt.MapFrom(s => s.AgentNumber))
                .ForMember(d => d.LatLng, opt => opt.MapFrom(s => s.Location));

            CreateMap<PaymentHistoryDto, PaymentHistory>()
                .ForMember(d => d.Amount, opt => opt.MapFrom(s => s.Value));

            CreateMap<ExtraChargeItemDto, ExtraChargeItem>();

            CreateMap<CreditCardApprovalInfoDto, CreditCardApprovalInfo>();
            CreateMap<CashReceiptInfoDto, CashReceiptInfo>();

            CreateMap<PricingPlanDto, PricingPlan>();

            CreateMap<OrderCountDto, OrderCount>();

            CreateMap<PartnerSubmitOrderInfoDto, PartnerSubmitOrderInfo>();

            CreateMap<OrderDto, Order>()
                .ForMember(d => d.Number, opt => opt.MapFrom(s => s.OrderNumber))
                .ForMember(d => d.LastPickupAdjustment, opt => opt.MapFrom(s => s.LastPickupAdjustment.RequestedPickupAt))
                .ForMember(d => d.Agent, opt => opt.MapFrom(s => s.AssignedAgent))
                .ForMember(d => d.OriginLocation, opt => opt.MapFrom(s => s.Origin))
                .ForMember(d => d.DestLocation, opt => opt.MapFrom(s => s.Dest))
                .ForMember(d => d.Distance, opt => opt.MapFrom(s => s.DistOriginToDest))
                .ForMember(d => d.MarginFee, opt => opt.MapFrom(s => s.SalesMarginFee))
                .ForMember(d => d.SubmittedName, opt => opt.MapFrom(s => s.SubmittedBy.Name))
                .ForMember(d => d.ExtraChargeItemList, opt => opt.MapFrom(s => s.ExtraChargeItems))
                .ForMember(d => d.IsDirectDelivery, opt => opt.MapFrom(s => s.DirectDelivery))
                .ForMember(d => d.ApplicantOrderChannel, opt => opt.MapFrom(s => Mapper.StringToEnumByEnumMember<ApplicantOrderChannel>(s.ApplicantOrderChannel)))
                .ForMember(d => d.DisplayDeliveryType, opt => opt.Ignore())
                .AfterMap((s, d) =>
                {
                    // Runs before the switch. It only touches fee fields, so the delivery type
                    // result does not depend on it.
                    SetOrderFeeDetails(d);

                    // Listed channels decide the type directly. A RalvavioExpress order with
                    // DirectDelivery true becomes RalvavioExpressDirect. Any channel not listed
                    // falls through to the generic rule at the end.
                    switch (d.ApplicantOrderChannel)
                    {
                        case ApplicantOrderChannel.RalvavioExpressDirect:
                            d.DisplayDeliveryType = DisplayDeliveryType.RalvavioExpressDirect;
                            return;
                        case ApplicantOrderChannel.RalvavioExpress:
                            // DirectDelivery is compared with true, so a null value counts as not
                            // direct.
                            d.DisplayDeliveryType = s.DirectDelivery == true
                                ? DisplayDeliveryType.RalvavioExpressDirect
                                : DisplayDeliveryType.RalvavioExpress;
                            return;
                        case ApplicantOrderChannel.IxteNix:
                            if (s.DirectDelivery == true)
                            {
                                d.DisplayDeliveryType = DisplayDeliveryType.IxteNixDirect;
                                return;
                            }
                            // A non-direct IxteNix order falls through to the generic
                            // Normal/Direct rule below, which then yields Normal.
                            break;
                        case ApplicantOrderChannel.JalratoOptional:
                            d.DisplayDeliveryType = DisplayDeliveryType.JalratoOptional;
                            return;
                    }

                    // Uses IsDirectDelivery, which was mapped from DirectDelivery before AfterMap
                    // ran.
                    d.DisplayDeliveryType = d.IsDirectDelivery ? DisplayDeliveryType.DirectDelivery : DisplayDeliveryType.Normal;
                });

            CreateMap<ManagerListPartnerOrdersRes, Orders>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.Orders));

            CreateMap<ManagerFindOrdersRes, Orders>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.Orders));

            CreateMap<ManagerGetOrderStatusForAssignRes, OrderStatusForAssign>();

            CreateMap<OrderListFilterByPartner, ManagerListPartnerOrdersReq>();

            CreateMap<OrderFilter, ManagerFindOrdersReq>();

            CreateMap<GeoSearchAddressRes, ItemList<GeoAddress>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.Data.AddressList));

            // ReverseMap also registers the GeoAddressDto to GeoAddress direction.
            CreateMap<GeoAddress, GeoAddressDto>().ReverseMap();

            CreateMap<GeoAddressEntry, GeoAddressEntryDto>().ReverseMap();

            CreateMap<ManagerUpdateDestinationAvailableRes, DestinationUpdateAvailability>()
                .ForMember(d => d.IsAvailable, opt => opt.MapFrom(s => s.UpdateAvailable))
                .ForMember(d => d.Message, opt => opt.MapFrom(s => s.Message));

            CreateMap<RegionalFixedPricingPolicyOrderInfoDto, RegionalFixedPricingPolicy>();
        }

        /// <summary>
        /// Each hidden fee is subtracted from BaseCharge and then nulled. Example: BaseCharge 100
        /// and MonitoringFee 10, with no fee access for the monitoring partner, gives BaseCharge 90
        /// and MonitoringFee null.
        /// </summary>
        private void SetOrderFeeDetails(Order order)
        {
            double? orgBaseCharge;

            if (!MethodHelper.CanAccessFee(order.MonitoringPartnerId))
            {
                orgBaseCharge = order.BaseCharge;
                // A null fee counts as 0. A null BaseCharge stays null because the arithmetic is
                // lifted.
                order.BaseCharge = orgBaseCharge - (order.MonitoringFee ?? 0);
                order.MonitoringFee = null;

                // With no agent, the management fee is removed as well and the method returns
                // early. The agent-fee step and the final BaseCharge clearing are then skipped.
                if (order.Agent == null)
                {
                    orgBaseCharge = order.BaseCharge;
                    order.BaseCharge = orgBaseCharge - (order.ManagementFee ?? 0);
                    order.ManagementFee = null;
                    return;
                }
            }

            // The management fee is hidden when the assigned agent's partner lacks fee access.
            if (order.Agent != null && !MethodHelper.CanAccessFee(order.Agent.PartnerId))
            {
                orgBaseCharge = order.BaseCharge;
                order.BaseCharge = orgBaseCharge - (order.ManagementFee ?? 0);
                order.ManagementFee = null;
            }

            // For non-admins viewing an NvpOrder handled by an agent flagged IsFriends, the agent
            // fee and all extra charges are hidden. The item list becomes empty rather than null.
            if (!MethodHelper.IsAdmin()
                && order.NvpOrder == true
                && order.Agent?.IsFriends == true)
            {
                orgBaseCharge = order.BaseCharge;
                order.BaseCharge = orgBaseCharge - (order.AgentFee ?? 0);
                order.AgentFee = null;
                order.ExtraCharge = null;
                order.ExtraChargeItemList = [];
            }

            // Once all three fees are hidden, BaseCharge is cleared too.
            if (order.MonitoringFee == null
                && order.ManagementFee == null
                && order.AgentFee == null)
            {
                order.BaseCharge = null;
            }
        }
    }
}

/*
 * Sets up AutoMapper rules that turn service-side response and item objects into the application's
 * models, and the app's filters and edit inputs into service request objects. All rules are
 * registered in the profile constructor, and each later Map call picks a rule by its source and
 * destination type pair. Most rules rely on members with the same name, so explicit rules appear
 * only for renamed members, values pulled out of nested objects, blank-to-null cleanup and a few
 * derived values. List responses become ItemList<T> by moving their result array onto Items, and
 * the elements are then converted by the rule for their own type.
 */
using AutoMapper;
using System;
using TorviVex.Model;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using TorviVex.Model.Overload;
using TorviVex.Model.Partner;
using ObleMex.Core.Presentation.Model.Enums;
using PushNotification = TorviVex.Model.PushNotification;

namespace ObleMex.Core.Application.Mapping
{
    /// <summary>
    /// Holds no state of its own; adding this Profile to an AutoMapper configuration brings in
    /// every rule built by the constructor.
    /// </summary>
    public class PartnerProfile : Profile
    {
        public PartnerProfile()
        {
            // The target is built through its constructor, so each constructor parameter is bound
            // here by name.
            CreateMap<ManagerGetUserRes, UserInfo>()
                .ForCtorParam("managerType", opt => opt.MapFrom(s => s.ManagerType))
                .ForCtorParam("adminUser", opt => opt.MapFrom(s => s.AdminUser))
                .ForCtorParam("operator", opt => opt.MapFrom(s => s.Operator))
                .ForCtorParam("partner", opt => opt.MapFrom(s => s.Partner));

            // The user name on the wire becomes UserId, and ReverseMap writes it back the same
            // way.
            CreateMap<RalnolinUserDto, User>()
                .ForMember(d => d.UserId, opt => opt.MapFrom(s => s.Username))
                .ReverseMap();

            // Relies entirely on matching member names, so a member renamed on either side stays
            // at its default unless configuration validation is run.
            CreateMap<OperatorDto, Operator>();

            // A blank or whitespace Ri becomes null. The AfterMap steps run after member mapping,
            // so they copy the already mapped FullDetailAddr into BaseAddress and BunjiAddress and
            // FullDetailNewAddr into RoadAddress. Those copies apply only in the forward
            // direction, not in the reversed map.
            CreateMap<AddressDto, Address>()
                .ForMember(d => d.Ri, opt => opt.MapFrom(s => string.IsNullOrWhiteSpace(s.Ri) ? null : s.Ri))
                .AfterMap((src, dest) => { dest.BaseAddress = dest.FullDetailAddr; })
                .AfterMap((src, dest) => { dest.BunjiAddress = dest.FullDetailAddr; })
                .AfterMap((src, dest) => { dest.RoadAddress = dest.FullDetailNewAddr; })
                .ReverseMap();

            // Currency is read through McashAmount, and AutoMapper evaluates such member chains
            // without throwing when McashAmount is null. The delay number is turned into its
            // string form and passed to Mapper.StringToEnum with PickupDelayTime.None as the
            // fallback, while the reason text goes through Mapper.DescriptionToEnum.
            CreateMap<PartnerDto, Partner>()
                .ForMember(d => d.Number,                opt => opt.MapFrom(s => s.PartnerNumber))
                .ForMember(d => d.Name,                  opt => opt.MapFrom(s => s.PartnerName))
                .ForMember(d => d.Currency,              opt => opt.MapFrom(s => s.McashAmount.Currency))
                .ForMember(d => d.Type,                  opt => opt.MapFrom(s => s.PartnerType))
                .ForMember(d => d.PickupDelayAtInMinutes,opt => opt.MapFrom(s => Mapper.StringToEnum<PickupDelayTime>(s.PickupDelayAtInMinutes.ToString(), PickupDelayTime.None)))
                .ForMember(d => d.PickupDelayReason,     opt => opt.MapFrom(s => Mapper.DescriptionToEnum<PickupDelayReason>(s.PickupDelayReason)));

            // The optional NameCertification and ContractType are checked explicitly, so their
            // fields come out null when the object is absent, and a blank PhotoUrl also becomes
            // null. The personal extra charge amount passes through only while
            // AgentPersonalExtraChargeActive is true. For example, an amount of 500 with the flag
            // off maps to null.
            CreateMap<AgentDto, Agent>()
                .ForMember(d => d.Name,                           opt => opt.MapFrom(s => s.User.Name))
                .ForMember(d => d.Number,                         opt => opt.MapFrom(s => s.AgentNumber))
                .ForMember(d => d.CertId,                         opt => opt.MapFrom(s => s.NameCertification != null ? s.NameCertification.CertId : null))
                .ForMember(d => d.CertName,                       opt => opt.MapFrom(s => s.NameCertification != null ? s.NameCertification.CertName : null))
                .ForMember(d => d.LatLng,                         opt => opt.MapFrom(s => s.Location))
                .ForMember(d => d.ContractTypeName,               opt => opt.MapFrom(s => s.ContractType != null ? s.ContractType.Name : null))
                .ForMember(d => d.PhotoUrl,                       opt => opt.MapFrom(s => string.IsNullOrWhiteSpace(s.PhotoUrl) ? null : s.PhotoUrl))
                .ForMember(d => d.AgentPersonalExtraChargeAmount, opt => opt.MapFrom(s => s.AgentPersonalExtraChargeActive 
                                                                    ? s.AgentPersonalExtraChargeAmount 
                                                                    : null));

            // Type becomes EnterpriseType. Because the source is a plain member, ReverseMap writes
            // EnterpriseType back into Type.
            CreateMap<EnterpriseDto, Enterprise>()
                .ForMember(d => d.EnterpriseType, opt => opt.MapFrom(s => s.Type))
                .ReverseMap();

            CreateMap<BankAccountDto, BankAccount>().ReverseMap();

            CreateMap<BankDto, Bank>().ReverseMap();

            // Each filter becomes its find request purely by matching member names.
            CreateMap<PartnerFilter, ManagerFindPartnersReq>();

            CreateMap<AgentFilter, ManagerFindAgentsReq>();

            CreateMap<OperatorFilter, ManagerFindOperatorsReq>();

            // Each find response exposes its results under its own member name. These rules move
            // that array into ItemList.Items, and any other ItemList members are filled by name.
            CreateMap<ManagerFindPartnersRes, ItemList<Partner>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.Partners));

            CreateMap<ManagerFindAgentsRes, ItemList<Agent>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.Agents));
            
            CreateMap<ManagerFindOperatorsRes, ItemList<Operator>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.Operators));

            CreateMap<ManagerFindAnnouncementsRes, ItemList<Announcement>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.Announcements));
         
            // The DTO's express flag is renamed onto HasRalvavioExpressDelivery before the
            // AfterMap runs, which is why the ranking below can read it from the destination.
            CreateMap<AgentOrderCountDto, AgentOrderCount>()
                .ForMember(d => d.HasRalvavioExpressDelivery, opt => opt.MapFrom(s => s.HasYogiyoExpressDelivery))
                .AfterMap((s, d) =>
                {
                    // The first matching flag wins, so a rider with several kinds of orders shows
                    // only the highest-ranked one; an off-order rider, or one with no flag set to
                    // true, shows no kind at all.
                    d.DeliveryType =
                        d.OrderStatus == AgentOrderStatus.OFF_ORDER ? default(DisplayDeliveryType?)
                            : d.HasDirectDelivery == true ? DisplayDeliveryType.DirectDelivery
                            : d.HasRalvavioExpressDelivery == true ? DisplayDeliveryType.RalvavioExpress
                            : d.HasKnowkOrder == true ? DisplayDeliveryType.Tallalix
                            : d.HasRalnolinOrder == true ? DisplayDeliveryType.Normal
                            : d.HasOptionalOrder == true ? DisplayDeliveryType.JalratoOptional
                            : default(DisplayDeliveryType?);
                });

            CreateMap<AnnouncementDto, Announcement>()
                .ForMember(d => d.CreatedAt, opt => opt.MapFrom(s => s.Timestamp));

            CreateMap<OperatorUpdateInfo, ManagerAddOperatorReq>();

            CreateMap<OperatorUpdateInfo, ManagerUpdateOperatorReq>();

            // Only Name is renamed, to AgentName. Every other request field must share its name
            // with AgentCreateInfo.
            CreateMap<AgentCreateInfo, ManagerAddAgentReq>()
                .ForMember(d => d.AgentName, opt => opt.MapFrom(s => s.Name));
            

            // LimitOrderCount is wrapped in a new Emptiable<int?> built from the value, null
            // included, rather than being copied directly.
            CreateMap<AgentUpdateInfo, ManagerUpdateAgentReq>()
                .ForMember(d => d.LimitOrderCount,       opt => opt.MapFrom(s => new Emptiable<int?>(s.LimitOrderCount)));

            CreateMap<PartnerUpdateInfo, ManagerUpdatePartnerReq>();

            CreateMap<PartnerStatsFilter, ManagerListPartnerStatsReq>();

            CreateMap<ManagerListPartnerStatsRes, ItemList<PartnerStats>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.PartnerStats));

            // The stats row has no currency of its own, so it is taken from TotalAgentFee.
            CreateMap<PartnerStatsDto, PartnerStats>()
                .ForMember(d => d.Currency, opt => opt.MapFrom(s => s.TotalAgentFee.Currency));

            CreateMap<AgentStatsFilter, ManagerListAgentStatsReq>();

            CreateMap<ManagerListAgentStatsRes, ItemList<AgentStats>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.AgentStats));

            // Most fields are flattened out of the nested Agent, its User and its Partner. Average
            // seconds become whole minutes through integer truncation, capped at 999, and a null
            // average counts as 0. For example, 150 seconds gives 2, 59 gives 0, and 70000 gives
            // 1166, which is capped to 999. Currency comes from TotalProfit.
            CreateMap<AgentStatsDto, AgentStats>()
                .ForMember(d => d.AgentId, opt => opt.MapFrom(s => s.Agent.Id))
                .ForMember(d => d.AgentName, opt => opt.MapFrom(s => s.Agent.User.Name))
                .ForMember(d => d.AgentNumber, opt => opt.MapFrom(s => s.Agent.AgentNumber))
                .ForMember(d => d.AverageDeliveryMinute, opt => opt.MapFrom(s => Math.Min((int)((s.AverageDeliverySeconds ?? 0) / 60), 999)))
                .ForMember(d => d.AveragePickUpMinute, opt => opt.MapFrom(s => Math.Min((int)((s.AveragePickUpSeconds ?? 0) / 60), 999)))
                .ForMember(d => d.UserId, opt => opt.MapFrom(s => s.Agent.User.Username))
                .ForMember(d => d.PartnerId, opt => opt.MapFrom(s => s.Agent.Partner.Id))
                .ForMember(d => d.PartnerName, opt => opt.MapFrom(s => s.Agent.Partner.PartnerName))
                .ForMember(d => d.AgentStatus, opt => opt.MapFrom(s => s.Agent.Status))
                .ForMember(d => d.StartedDutyAt, opt => opt.MapFrom(s => s.Agent.StartedDutyAt))
                .ForMember(d => d.TotalWithdrawal, opt => opt.MapFrom(s => s.TotalWithdrawl))
                .ForMember(d => d.EmploymentStatus, opt => opt.MapFrom(s => s.Agent.EmploymentStatus))
                .ForMember(d => d.Currency, opt => opt.MapFrom(s => s.TotalProfit.Currency));

            // This rule runs in the opposite direction, from the app model into the send request,
            // by name matching.
            CreateMap<Announcement, ManagerSendAnnouncementReq>();

            // This pair is also configured above with the same rule.
            CreateMap<AnnouncementDto, Announcement>()
                .ForMember(d => d.CreatedAt, opt => opt.MapFrom(s => s.Timestamp));

            CreateMap<PubnubDto, Pubnub>();

            // The AfterMap runs after name matching has filled PaymentDepositAmount, so the zero
            // check sees the mapped value.
            CreateMap<ManagerGetMcashRes, Mcash>()
                .AfterMap((_, d) => 
                {
                    // A zero deposit is stored as null, so zero and absent read the same to the
                    // rest of the app.
                    if (d.PaymentDepositAmount == 0)
                        d.PaymentDepositAmount = null;
                });

            // Three pending-transfer responses, from the manager and admin sides, share the
            // McashTransfers target, and each moves its McashTransfers array into Items.
            CreateMap<ManagerListAgentMcashPendingRes, McashTransfers>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.McashTransfers));

            CreateMap<ManagerListPartnerMcashPendingRes, McashTransfers>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.McashTransfers));

            CreateMap<AdminListPartnerMcashPendingRes, McashTransfers>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.McashTransfers));

            CreateMap<McashTransferDto, McashTransfer>();

            CreateMap<WeatherExtraChargePolicyDto, WeatherExtraChargePolicy>();

            CreateMap<WeatherExtraChargeDto, WeatherExtraCharge>();

            // The history list's WeatherExtraCharges become Items, and each element uses the
            // WeatherExtraChargeDto rule above.
            CreateMap<ManagerFindWeatherExtraChargeHistoryRes, ItemList<WeatherExtraCharge>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.WeatherExtraCharges));



            // The partner and region filter pairs below map in both directions, so nested filters
            // can be converted whichever way the order filtering travels.
            CreateMap<OrderFiltering, OrderFilteringReq>();

            CreateMap<FilterByPartner, FilterByPartnerDto>()
                .ReverseMap();

            CreateMap<FilterByRegion, FilterByRegionDto>()
                .ReverseMap();

            CreateMap<OrderFilteringRes, OrderFiltering>();

            CreateMap<UnsharedStoreDto, UnsharedStore>();

            CreateMap<ManagerGetAgentUnsharedStoresRes, UnsharedStores>();

            // Value is copied into Amount with null kept as a null long?.
            CreateMap<ManagerGetPaymentDepositRes, PaymentDeposit>()
                .ForMember(d => d.Amount, opt => opt.MapFrom(s => s.Value == null ? default(long?) : s.Value))
                .AfterMap((_, d) => 
                {
                    // As with the balance, a zero amount becomes null so zero and no value are
                    // treated alike.
                    if (d.Amount == 0)
                        d.Amount = null;
                });

            // This rule uses the same Value-to-Amount copy as the payment deposit but has no
            // AfterMap. As a result, a zero amount stays 0 here instead of becoming null.
            CreateMap<ManagerGetPerformanceDepositRes, AgentPerformanceDeposit>()
                .ForMember(d => d.Amount, opt => opt.MapFrom(s => s.Value == null ? default(long?) : s.Value));

            CreateMap<ManagerPartnerPerformanceDepositRes, PartnerPerformanceDeposit>();

            // Push-message DTOs and service DTOs map onto the same PreemptiveAssignmentPolicy and
            // PreemptiveAssignment models, so either source gives the same model type.
            CreateMap<PushNotification.PreemptiveAssignmentPolicyMessageDto, PreemptiveAssignmentPolicy>();

            CreateMap<PushNotification.PreemptiveAssignmentMessageDto, PreemptiveAssignment>();

            CreateMap<PreemptAssignmentPolicyDto, PreemptiveAssignmentPolicy>();

            CreateMap<PreemptAssignmentDto, PreemptiveAssignment>();

            // The shared model is then turned into the enable request by name matching.
            CreateMap<PreemptiveAssignment, ManagerEnablePreemptAssignmentReq>();

            CreateMap<AgentPurchasePermissionEditPolicyRes, AgentPurchasePermissionEditPolicy>();

            CreateMap<AgentPersonalExtraChargeHistoryDto, AgentPersonalExtraChargeHistory>();

            // The history response keeps its rows under AgentExtraChargeHistories, which are moved
            // into Items.
            CreateMap<CargoOwnersHistoriesRes, ItemList<AgentPersonalExtraChargeHistory>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.AgentExtraChargeHistories));

            CreateMap<AgentPersonalExtraChargeHistoriesFilter, CargoOwnersHistoriesReq>();

            CreateMap<OverloadRequestDto, OverloadRequestDetail>();

            CreateMap<OverloadRequestListItemDto, OverloadRequest>();

            // The overload list response keeps its rows under Data, which are moved into Items and
            // converted with the list-item rule.
            CreateMap<FindOverloadRequestListRes, ItemList<OverloadRequest>>()
                .ForMember(d => d.Items, opt => opt.MapFrom(s => s.Data));

            CreateMap<OverloadRequestFilter, FindOverloadRequestListReq>();

            CreateMap<PartnerAgentGiveUpPolicyDto, PartnerAgentGiveUpPolicy>();

            // Each of these members is written only when the response carries a value, so a
            // missing field leaves whatever the destination already holds instead of clearing it.
            CreateMap<MetaDataRes, MetaData>()
                .ForMember(d => d.MaxUnsharedStoreCount, opt => { opt.PreCondition(s => s.MaxUnsharedStoreCount != null); opt.MapFrom(s => s.MaxUnsharedStoreCount.Value); })
                .ForMember(d => d.AgentPersonalExtraChargeMinAmount, opt => { opt.Condition(s => s.AgentPersonalExtraChargeMinAmount?.Amount != null); opt.MapFrom(s => s.AgentPersonalExtraChargeMinAmount.Amount); })
                .ForMember(d => d.AgentPersonalExtraChargeMaxAmount, opt => { opt.Condition(s => s.AgentPersonalExtraChargeMaxAmount?.Amount != null); opt.MapFrom(s => s.AgentPersonalExtraChargeMaxAmount.Amount); })
;
        }
    }
}

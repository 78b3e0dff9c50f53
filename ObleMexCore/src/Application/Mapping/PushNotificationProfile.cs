using AutoMapper;
using TorviVex.Model.Partner;
using TorviVex.Model.PushNotification;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.PushNotification;
using ObleMex.Core.Presentation.Model;

namespace ObleMex.Core.Application.Mapping
{
    /// <summary>
    /// AutoMapper profile for push-notification payloads. Every map here is by member name, so a
    /// renamed property on either the DTO or the model is silently left unmapped unless
    /// configuration validation is run.
    /// </summary>
    public class PushNotificationProfile : Profile
    {
        /// <summary>
        /// AutoMapper를 사용하여 model-dto간 맵핑 코드
        /// </summary>
        public PushNotificationProfile()
        {
            //주문출처 정보 -> OrderOrigin
            CreateMap<OrderOriginDto, OrderOrigin>();
            //강제배정 배차 확인 메시지 -> EnforcedAssignmentConfirmMessage
            CreateMap<EnforcedAssignmentConfirmMessageDto, EnforcedAssignmentConfirmMessage>();
            //강제배정 M캐시 대기 메시지 -> EnforcedAssignmentMcashPendingMessage
            CreateMap<EnforcedAssignmentMcashPendingMessageDto, EnforcedAssignmentMcashPendingMessage>();
            //정산스케줄 자동실행 완료 메시지 -> McashAdjustmentSchedulerMessage
            CreateMap<McashAdjustmentSchedulerMessageDto, McashAdjustmentSchedulerMessage>();

            //파트너기준 필터정보 -> FilterByPartner
            CreateMap<FilterByPartnerDto, FilterByPartner>();
            //지역기준 필터정보 -> FilterByRegion
            CreateMap<FilterByRegionDto, FilterByRegion>();
            //배차필터링 메시지 -> OrderFilteringMessage
            CreateMap<OrderFilteringMessageDto, OrderFiltering>();

            //정산대사 스케줄 결과 메시지 -> PaymentDepositUpdatedMessage
            CreateMap<PaymentDepositUpdatedMessageDto, PaymentDepositUpdatedMessage>();
        }
    }
}

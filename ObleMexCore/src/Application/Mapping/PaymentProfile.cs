/*
 * Configures AutoMapper conversions between the payment API's request, response and DTO types and
 * the application's own models. Inbound maps turn DTOs and responses into models, while outbound
 * maps turn filters, scheduler content, applicants and new-scheduler input into API requests and
 * DTOs. Enum fields arrive as strings and are parsed with Mapper.StringToEnum. Interval lists
 * travel as comma-joined strings and become collections on the model side. All maps are declared
 * in the constructor, so they exist once AutoMapper builds its configuration from this profile.
 */
using AutoMapper;
using System.Linq;
using TorviVex.Model.Partner;
using TorviVex.Model.Payment;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Application.Mapping
{
    /// <summary>
    /// Several members are translated by hand rather than by name matching. An unknown MainCategory
    /// string falls back to McashMainCategory.ETC, but AdjustmentType and SchedulerStatus get no
    /// fallback. Inbound intervals are split on commas, so "1,15" becomes "1" and "15". Outbound
    /// intervals are joined with commas, so ["MON","FRI"] becomes "MON,FRI", and a null or empty
    /// list is sent as null rather than "". Title and Description are renamed to SchedulerTitle and
    /// SchedulerDescription. ApplicantType is sent as the text from ToEnumMember.
    /// </summary>
    public class PaymentProfile : Profile
    {
        /// <summary>
        /// AutoMapper를 사용하여 model-dto간 맵핑 코드
        /// </summary>
        public PaymentProfile()
        {
            //정산조회 조건 -> McashEntryReq
            CreateMap<McashEntriesFilter, ManagerFindMcashEntriesReq>();

            //정산정보 -> McashEntryModel
            CreateMap<McashEntryDto, McashEntry>()
                .ForMember(d => d.MainCategory, opt => opt.MapFrom(s => Mapper.StringToEnum<McashMainCategory>(s.MainCategory, McashMainCategory.ETC)));
            //정산목록 -> McashEntriesModel
            CreateMap<ManagerFindMcashEntriesRes, McashEntries>();

            //정산조회 조건 -> McashAdjustmentSchedulerReq
            CreateMap<McashAdjustmentSchedulersFilter, ManagerMcashAdjustmentSchedulerSearchReq>();

            //정산신청자정보 -> McashAdjustmentApplicantModel
            CreateMap<McashAdjustmentApplicantInfoDto, McashAdjustmentApplicant>();

            //정산스케줄 정보 -> McashAdjustmentSchedulerInfoModel
            CreateMap<McashAdjustmentSchedulerInfoDto, McashAdjustmentScheduler>()
                .ForMember(d => d.MonthlyInterval, opt => opt.MapFrom(s => s.MonthlyInterval!.Split(',')))
                .ForMember(d => d.WeeklyInterval, opt => opt.MapFrom(s => s.WeeklyInterval!.Split(',')))
                .ForMember(d => d.AdjustmentType, opt => opt.MapFrom(s => Mapper.StringToEnum<McashEntryType>(s.AdjustmentType)!))
                .ForMember(d => d.MainCategory, opt => opt.MapFrom(s => Mapper.StringToEnum<McashMainCategory>(s.MainCategory, McashMainCategory.ETC)))
                .ForMember(d => d.SchedulerStatus, opt => opt.MapFrom(s => Mapper.StringToEnum<McashAdjustmentStatus>(s.SchedulerStatus)!));

            //정산스케줄 정보 -> McashAdjustmentSchedulerContentModel
            CreateMap<McashAdjustmentSchedulerContent, McashAdjustmentSchedulerContentDto>()
                .ForMember(d => d.SchedulerTitle, opt => opt.MapFrom(s => s.Title))
                .ForMember(d => d.SchedulerDescription, opt => opt.MapFrom(s => s.Description))
                .ForMember(d => d.WeeklyInterval, opt => opt.MapFrom(s => s.WeeklyInterval != null && s.WeeklyInterval.Any() == true ? string.Join(",", s.WeeklyInterval) : null))
                .ForMember(d => d.MonthlyInterval, opt => opt.MapFrom(s => s.MonthlyInterval != null && s.MonthlyInterval.Any() == true ? string.Join(",", s.MonthlyInterval) : null));

            //정산신청자 -> McashApplicantDto
            CreateMap<McashApplicant, McashApplicantDto>()
                .ForMember(d => d.McashApplicantType, opt => opt.MapFrom(s => s.ApplicantType.ToEnumMember()));

            //정산스케줄 신규생성정보 -> ManagerMcashAdjustmentSchedulerCreateReq
            CreateMap<McashAdjustmentNewScheduler, ManagerMcashAdjustmentSchedulerCreateReq>()
                .ForMember(d => d.SchedulerContent, opt => opt.MapFrom(s => s.Content));

            //정산스케줄 신규생성결과 -> McashAdjustmentSchedulers
            CreateMap<ManagerMcashAdjustmentSchedulerCreateRes, McashAdjustmentSchedulers>();

            //정산스케줄 목록 -> McashAdjustmentSchedulerModel
            CreateMap<ManagerMcashAdjustmentSchedulerSearchRes, McashAdjustmentSchedulers>();

            //대상기관정보 -> McashAdjustmentTargetPartner
            CreateMap<McashAdjustmentSchedulerTargetPartnerDto, McashAdjustmentTargetPartner>();
            //대상배회기사정보 -> McashAdjustmentTargetAgent
            CreateMap<McashAdjustmentSchedulerTargetAgentDto, McashAdjustmentTargetAgent>();
        }
    }
}

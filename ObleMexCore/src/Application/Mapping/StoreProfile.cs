/*
 * Registers AutoMapper maps that convert store, pricing, region, address and delivery-request
 * types between the transfer models and the domain models, plus a few maps toward view and request
 * models. Most pairs map matching member names directly, and some also map back through
 * ReverseMap. The custom rules cover several things: partner fields copied onto each listed store,
 * a priority choice for the exposure policy, weekday-keyed operating hours, request-parameter
 * lists, unshared stores (which take the partner id and name but leave CreatedAt unmapped), and
 * geocoded address parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using TorviVex.Model.Store;
using TorviVex.Model.Store.DeliveryRequest;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Domain.Model.Store.DeliveryRequest;
using ObleMex.Core.Presentation.Model;
using RegionGeoJsonFeatureDto = TorviVex.Model.Store.RegionGeoJsonFeatureDto;
using RegionPointDto = TorviVex.Model.Store.RegionPointDto;

namespace ObleMex.Core.Application.Mapping
{
    /// <summary>
    /// The constructor holds every registration; AutoMapper reads them when the profile is added to
    /// a configuration.
    /// </summary>
    public class StoreProfile : Profile
    {
        public StoreProfile()
        {
            // 매장 조회
            CreateMap<FindStoresRes, StoreList>()
                .AfterMap((src, dest) => dest.Stores?.ForEach(e =>
                {
                    // The partner id and name exist only once on the response, so each store in
                    // the list gets a copy of them. A null store list skips this step.
                    e.PartnerId = src.MonitoringPartnerId;
                    e.PartnerName = src.MonitoringPartnerName;
                }));
            // Store is the element type of the listed stores that the AfterMap above fills in.
            CreateMap<StoreDto, Store>();
            CreateMap<StoreHoursDto, StoreHours>();
            // Operating hours treat each weekly entry's position as a DayOfWeek, so position 0
            // becomes Sunday and position 1 becomes Monday. The stable OrderBy on the Sunday flag
            // moves Sunday behind the others, so seven entries are inserted Monday through
            // Saturday and then Sunday. Each day's list of hours goes through the StoreHours map.
            CreateMap<StoreDetailDto, StoreDetail>()
                .ForMember(d => d.OrderExposurePolicy, opt => opt.MapFrom((src, _) =>
                {
                    // Part-time is checked before full-time, so a store carrying both
                    // EMPLOYMENT_TYPE values resolves to PartTime.
                    if (src.OrderExposurePolicies.Exists(e =>
                            e.Attribute == "EMPLOYMENT_TYPE" && e.Value == OrderExposureType.PartTime.ToEnumMember()))
                        return OrderExposureType.PartTime;

                    if (src.OrderExposurePolicies.Exists(e =>
                            e.Attribute == "EMPLOYMENT_TYPE" && e.Value == OrderExposureType.FullTime.ToEnumMember()))
                        return OrderExposureType.FullTime;

                    // This is the result when no EMPLOYMENT_TYPE entry matches either enum member
                    // string, including when the list is empty.
                    return OrderExposureType.None;
                }))
                .ForMember(d => d.OperatingHours, opt =>
                    opt.MapFrom((src, _) => src.OperatingHours.WeeklyStoreHours
                        .Select((value, index) => new
                            {dayOfweek = (DayOfWeek) index, hours = Mapper.Map<List<StoreHours>>(value.DailyStoreHours)})
                        .OrderBy(x => x.dayOfweek == DayOfWeek.Sunday)
                        .ToDictionary(x => x.dayOfweek, x => x.hours)));
            CreateMap<PickupRequestTimeDto, PickupRequestTime>();

            // ReverseMap also allows LatLng to be turned back into StoreLatLngDto with the Lat/Lng
            // renames inverted.
            CreateMap<StoreLatLngDto, LatLng>()
                .ForMember(d => d.Latitude, opt => opt.MapFrom(s => s.Lat)).ForMember(d => d.Longitude,
                    opt => opt.MapFrom(s => s.Lng)).ReverseMap();

            // Unlike the store coordinate map, this one only goes from region points to LatLng.
            CreateMap<RegionPointDto, LatLng>()
                .ForMember(d => d.Latitude, opt => opt.MapFrom(s => s.Lat)).ForMember(d => d.Longitude,
                    opt => opt.MapFrom(s => s.Lng));
            CreateMap<StoreBankAccountDto, StoreBankAccount>();
            CreateMap<StoreBeonjiAddressDto, StoreBeonjiAddress>().ReverseMap();
            CreateMap<StoreRoadAddressDto, StoreRoadAddress>().ReverseMap();
            CreateMap<StoreAddressDto, StoreAddress>().ReverseMap();
            CreateMap<StorePricingPolicyBinParamDto, StorePricingPolicyBinParam>();
            CreateMap<StorePricingPolicyParamDto, StorePricingPolicyParam>();
            CreateMap<StorePricingPolicyDto, StorePricingPolicy>();
            CreateMap<RegionGeoJsonFeatureDto, RegionGeoJsonFeature>();
            CreateMap<StoreSalesRegionAddressesDto, StoreSalesRegionAddresses>();
            CreateMap<StoreSalesRegionDto, StoreSalesRegion>();
            CreateMap<StoreAppliedExtraFeeDto, StoreExtraFee>();
            CreateMap<FindStoreExtraFeesRes, StoreExtraFees>();
            // The same extra-fee response is also used as a source for StoreSalesRegion, and only
            // members whose names match get filled.
            CreateMap<FindStoreExtraFeesRes, StoreSalesRegion>();

            // The single OperatingStatus becomes a one-element list of its enum-member string.
            // Each prepaid-protect status is also converted to its enum-member string.
            CreateMap<FindStoresParam, FindStoresReq>()
                .ForMember(
                    d => d.OperatingStatuses, opt =>
                        opt.MapFrom(s => new List<string>
                        {
                            s.OperatingStatus.ToEnumMember()
                        }))
                .ForMember(
                    d => d.PrepaidProtectServiceSubscribedStatuses, opt =>
                        opt.MapFrom(s => s.PrepaidProtectServiceSubscribedStatuses
                            .Select(x => x.ToEnumMember())));


            // 언쉐어드
            CreateMap<Store, UnsharedStore>()
                .ForMember(d => d.CreatedAt, opt => opt.Ignore())
                .ForMember(d => d.MonitoringPartnerId, opt => opt.MapFrom(s => s.PartnerId))
                .ForMember(d => d.MonitoringPartnerName, opt => opt.MapFrom(s => s.PartnerName));

            // 매장 상세 도메인 Entity 를 매장 상세 View 모델에 매핑 시키기
            CreateMap<StoreDetail, StoreManagement>();

            // 배차요청
            CreateMap<AdditionalInfo, AdditionalInfoDto>();
            // DeliveryRequest flows outward to the request model, while the fee and quote maps
            // below bring responses back into the domain.
            CreateMap<DeliveryRequest, DeliveryRequestReq>();
            CreateMap<ExpectedDeliveryFeeDto, ExpectedDeliveryFee>().ReverseMap();
            CreateMap<DeliveryQuotesDto, DeliveryQuotes>();
            CreateMap<ExtraFeeDto, ExtraFee>().ReverseMap();

            // 매장, 도로명 주소
            CreateMap<GeoAddress, StoreAddress>()
                .ForMember(d => d.AddressProvider, opt => opt.MapFrom(s => s.ServiceProvider))
                .ForMember(d => d.BeonjiAddress, opt => opt.MapFrom(s => s.LegalAddress))
                .ForMember(d => d.RoadAddress, opt => opt.MapFrom(s => s.RoadNameAddress));
            // EupMyeonDongRi joins region depths 3 and 4 with a space, so "A" and "B" give "A B".
            // A null depth 4 joins as empty and leaves "A " with a trailing space.
            CreateMap<GeoAddressEntry, StoreBeonjiAddress>()
                .ForMember(d => d.Sido, opt => opt.MapFrom(s => s.Region1DepthName))
                .ForMember(d => d.Sigungu, opt => opt.MapFrom(s => s.Region2DepthName))
                .ForMember(d => d.EupMyeonDongRi,
                    opt => opt.MapFrom(s => string.Join(" ", new[] {s.Region3DepthName, s.Region4DepthName})))
                .ForMember(d => d.Beonji, opt => opt.MapFrom(s => s.RegionNumber))
                .ForMember(d => d.DetailAddress, opt => opt.MapFrom(s => s.Detail));
            // The road-address map reads the same Region4DepthName as the road name, where the
            // beonji map uses it as part of EupMyeonDongRi. RegionNumber becomes the building
            // number here instead of the beonji.
            CreateMap<GeoAddressEntry, StoreRoadAddress>()
                .ForMember(d => d.Sido, opt => opt.MapFrom(s => s.Region1DepthName))
                .ForMember(d => d.Sigungu, opt => opt.MapFrom(s => s.Region2DepthName))
                .ForMember(d => d.RoadName, opt => opt.MapFrom(s => s.Region4DepthName))
                .ForMember(d => d.BuildingNumber, opt => opt.MapFrom(s => s.RegionNumber))
                .ForMember(d => d.BuildingName, opt => opt.MapFrom(s => s.BuildingName))
                .ForMember(d => d.DetailAddress, opt => opt.MapFrom(s => s.Detail));
        }
    }
}

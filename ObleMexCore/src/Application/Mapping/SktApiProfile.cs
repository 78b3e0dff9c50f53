/*
 * Maps an SKT Poi result onto the domain Address, copying address names and lot and building
 * numbers field by field. A Name is kept only when CollectionType is "poi", and IsMountain is true
 * only for an MlClass of exactly "2". After mapping, the provider is set to "SK_TMAP" and
 * coordinates are parsed from the NoorLat and NoorLon strings.
 */
using AutoMapper;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Model;

namespace ObleMex.Core.Application.Mapping;

public class SktApiProfile : Profile
{
    public SktApiProfile()
    {
        // SKT Poi -> Address 맵핑
        CreateMap<Poi, Address>()
            .ForMember(d => d.CityDo,       opt => opt.MapFrom(s => s.UpperAddrName))
            .ForMember(d => d.GuGun,        opt => opt.MapFrom(s => s.MiddleAddrName))
            .ForMember(d => d.EupMyunDong,  opt => opt.MapFrom(s => s.LowerAddrName))
            .ForMember(d => d.Ri,           opt => opt.MapFrom(s => s.DetailAddrName))
            .ForMember(d => d.BunjiFirstNo,     opt => opt.MapFrom(s => s.FirstNo))
            .ForMember(d => d.BunjiSecondNo,    opt => opt.MapFrom(s => s.SecondNo))
            .ForMember(d => d.BuildingFirstNo,  opt => opt.MapFrom(s => s.FirstBuildNo))
            .ForMember(d => d.BuildingSecondNo, opt => opt.MapFrom(s => s.SecondBuildNo))
            .ForMember(d => d.IsMountain,   opt => opt.MapFrom(s => s.MlClass == "2"))
            .ForMember(d => d.Name,         opt => opt.MapFrom(s => s.CollectionType == "poi" ? s.Name : string.Empty))
            .AfterMap((src, dest) => dest.AddressProvider = "SK_TMAP")
            .AfterMap((src, dest) =>
            {
                // Each coordinate parses on its own, and a failed parse gives null instead of
                // throwing, so "37.5" with "" yields Latitude 37.5 and Longitude null.
                dest.LatLng = new LatLng
                {
                    Latitude  = double.TryParse(src.NoorLat,  out var lat) ? lat : null,
                    Longitude = double.TryParse(src.NoorLon,  out var lon) ? lon : null
                };
            });
    }
}

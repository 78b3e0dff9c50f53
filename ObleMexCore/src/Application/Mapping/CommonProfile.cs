/*
 * Registers AutoMapper conversions used when translating between presentation DTOs and domain or
 * external models. MoneyDto collapses to its Amount and is rebuilt from a double. Emptiable
 * wrappers are unwrapped to their Value and built from plain values. Contacts, coordinates,
 * locations and partner data are copied member by member.
 */
using AutoMapper;
using System;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Map;
using TorviVex.Model;
using TorviVex.Model.Order;
using TorviVex.Model.Partner;

namespace ObleMex.Core.Application.Mapping
{
    public class CommonProfile : Profile
    {
        public CommonProfile()
        {
            // Convert MoneyDto to double (nullable)
            CreateMap<MoneyDto, double?>()
                .ConvertUsing(src => src != null ? src.Amount : null);

            // Convert MoneyDto to double
            CreateMap<MoneyDto, double>()
                .ConvertUsing(src => src != null ? src.Amount.Value : 0);



            // Unwrapping returns only the inner Value, so a wrapper holding null and an absent
            // value both map to null.
            CreateMap<Emptiable<long?>, long?>()
                .ConvertUsing(src => src.Value);

            CreateMap<Emptiable<int?>, int?>()
                .ConvertUsing(src => src.Value);

            CreateMap<Emptiable<string>, string>()
                .ConvertUsing(src => src.Value);


            // Convert double? to MoneyDto
            CreateMap<double?, MoneyDto>()
                .ConvertUsing(src => src != null ? new MoneyDto { Amount = src } : null);

            // Convert long? to Emptiable<long?>
            CreateMap<long?, Emptiable<long?>>()
                .ConvertUsing(src => src != null ? new Emptiable<long?>(src) : null);

            // A null input gives a null Emptiable rather than a wrapper around null, so the target
            // member stays unset.
            CreateMap<int?, Emptiable<int?>>()
                .ConvertUsing(src => src != null ? new Emptiable<int?>(src) : null);

            CreateMap<string, Emptiable<string>>()
                .ConvertUsing(src => src != null ? new Emptiable<string>(src) : null);

            // Address
            CreateMap<Address, Emptiable<AddressDto>>()
                .ConvertUsing(src => src != null ? new Emptiable<AddressDto>(Mapper.Map<AddressDto>(src)) : null);

            // The wrapped content is produced by a nested Mapper.Map call, so converting a
            // BankAccount depends on a BankAccount-to-BankAccountDto map being resolvable there.
            CreateMap<BankAccount, Emptiable<BankAccountDto>>()
                .ConvertUsing(src => src != null ? new Emptiable<BankAccountDto>(Mapper.Map<BankAccountDto>(src)) : null);

            CreateMap<DateTime?, Emptiable<DateTime?>>()
                .ConvertUsing(src => src != null ? new Emptiable<DateTime?>(Mapper.Map<DateTime?>(src)) : null);

            // The phone members differ in name, so they are paired explicitly. ReverseMap also
            // registers the Contact-to-ContactDto direction.
            CreateMap<ContactDto, Contact>()
                    .ForMember(d => d.PhoneNumber1, opt => opt.MapFrom(s => s.Phone1))
                    .ForMember(d => d.PhoneNumber2, opt => opt.MapFrom(s => s.Phone2))
                .ReverseMap();

            CreateMap<LatLngDto, LatLng>().ReverseMap();

            CreateMap<LocationDto, Location>().ReverseMap();

            CreateMap<MultiPartnerMonitoringOption, MultiPartnerMonitoringOptionDto>();

            CreateMap<PartnerInfoDto, PartnerInfo>();

            // LatLng feeds two coordinate types, each filled by matching member names.
            CreateMap<LatLng, MapCoordinate>();
            CreateMap<LatLng, OrderCoordinate>();
        }

        
    }
}

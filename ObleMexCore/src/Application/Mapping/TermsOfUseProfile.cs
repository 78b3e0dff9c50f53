/*
 * Registers maps from terms-of-use DTOs to domain models, plus SignAgreement to its DTO. The
 * required and optional flags come from exact AgreementType matches, and contents are mapped item
 * by item through the shared Mapper.
 */
namespace ObleMex.Core.Application.Mapping
{
	using ObleMex.Core.Domain.Model;
	using TorviVex.Model.TermsOfUse;
	using ObleMex.Core.Domain.Model.TermsOfUse;
	using AutoMapper;
	using System.Linq;

	public class TermsOfUseProfile : Profile
	{
		public TermsOfUseProfile()
		{
			// Any other AgreementType, such as "required" or null, maps IsRequired to false.
			CreateMap<AgreementDto, Agreement>()
				.ForMember(d => d.IsRequired, opt => opt
					.MapFrom(s => s.AgreementType == "REQUIRED")
				);

			CreateMap<AgreementContentDto, AgreementContent>()
				.ForMember(d => d.Content, opt => opt.MapFrom(s => s.Contents));

			CreateMap<InformedAgreementDto, InformedAgreement>()
				.ForMember(d => d.IsOptional, opt => opt
					.MapFrom(s => s.AgreementType == "OPTIONAL")
				)
				.ForMember(d => d.Contents, opt => opt
					.MapFrom(s => s.AgreementContents
						.Select(agreement => Mapper.Map<Domain.Model.AgreementContent>(agreement))
					));

			CreateMap<SignAgreement, AgreementIdWithVersionDto>();
		}
	}
}

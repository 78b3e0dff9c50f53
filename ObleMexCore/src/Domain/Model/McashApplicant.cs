/*
 * A sender or receiver in an Mcash adjustment schedule, tied to a partner and a user.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class McashApplicant
    {
        public long PartnerId { get; set; }
        public long UserId { get; set; }
        public McashApplicantType ApplicantType { get; set; }
        public string Name { get; set; }
    }
}

/*
 * Identifies a party in an Mcash adjustment by user id, name and applicant type.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class McashAdjustmentApplicant
    {
        public string ApplicantName { get; set; }
        public McashApplicantType ApplicantType { get; set; }
        public long ApplicantUserId { get; set; }
    }
}

/*
 * A partner that an Mcash adjustment can target, identified by both user id and partner id.
 */
namespace ObleMex.Core.Domain.Model
{
    public class McashAdjustmentTargetPartner
    {
        public long UserId { get; set; }
        public string UserName { get; set; }
        public long PartnerId { get; set; }
        public string PartnerName { get; set; }
        public string PartnerNumber { get; set; }
    }
}

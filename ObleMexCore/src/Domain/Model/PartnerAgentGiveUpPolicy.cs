/*
 * A partner's give-up policy: the free give-up count and the give-up fee.
 */
namespace ObleMex.Core.Domain.Model
{
    public class PartnerAgentGiveUpPolicy
    {
        public long PartnerId { get; set; }
        public int FreeGiveUpCount { get; set; }
        public double GiveUpFee { get; set; }
    }
}

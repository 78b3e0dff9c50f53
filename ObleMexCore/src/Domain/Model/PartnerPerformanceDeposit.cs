/*
 * Flag telling whether performance deposit is enabled for a partner.
 */
namespace ObleMex.Core.Domain.Model
{
    public class PartnerPerformanceDeposit
    {
        public bool Enable { get; set; }
    }
}

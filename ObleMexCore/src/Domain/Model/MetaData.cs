/*
 * Settings with defaults that apply until overwritten: store count limit 200, extra charge range 1
 * to 10000.
 */
namespace ObleMex.Core.Domain.Model
{
    public class MetaData
    {
        public long MaxUnsharedStoreCount { get; set; } = 200L;
        public double AgentPersonalExtraChargeMinAmount { get; set; } = 1d;
        public double AgentPersonalExtraChargeMaxAmount { get; set; } = 10000d;
    }
}

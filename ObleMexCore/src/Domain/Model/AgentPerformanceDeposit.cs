/*
 * Carries an optional performance deposit amount for an agent, possibly unset.
 */
namespace ObleMex.Core.Domain.Model
{
    public class AgentPerformanceDeposit
    {
        public long? Amount { get; set; }
    }
}

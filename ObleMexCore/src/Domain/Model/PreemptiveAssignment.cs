/*
 * Preemptive assignment switch with an optional duration, null when not given.
 */
namespace ObleMex.Core.Domain.Model
{
    public class PreemptiveAssignment
    {
        public bool Enabled { get; set; }
        public int? Duration { get; set; } = null;
    }
}

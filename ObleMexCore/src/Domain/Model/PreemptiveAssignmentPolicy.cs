/*
 * Policy flag stating whether preemptive assignment is allowed.
 */
namespace ObleMex.Core.Domain.Model
{
    public class PreemptiveAssignmentPolicy
    {
        public bool Allowed { get; set; }
    }
}

/*
 * Enforced assignment states, with NONE as the default zero value.
 */
namespace ObleMex.Core.Domain.Enums
{
    public enum EnforcedAssignmentStatus
    {
        NONE,
        NOT_CONFIRM,
        CONFIRM
    }
}

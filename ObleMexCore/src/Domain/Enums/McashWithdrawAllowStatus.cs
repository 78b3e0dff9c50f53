/*
 * ALLOW is value 0, so an unset status reads as ALLOW.
 */
namespace ObleMex.Core.Domain.Enums
{
    public enum McashWithdrawAllowStatus
    {
        ALLOW, NOT_ALLOW
    }
}

/*
 * Enterprise kinds; the default zero value is SELF_EMPLOYED, not EMPTY.
 */
namespace ObleMex.Core.Domain.Enums
{
    public enum EnterpriseType
    {
        SELF_EMPLOYED,
        CORPORATE,
        EMPTY
    }
}

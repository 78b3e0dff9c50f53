/*
 * Four manager kinds; ADMIN is 0 and the default, EMPTY is 3.
 */
namespace ObleMex.Core.Domain.Enums
{
    public enum ManagerType
    {
        ADMIN,
        PARTNER,
        OPERATOR,
        EMPTY
    }
}

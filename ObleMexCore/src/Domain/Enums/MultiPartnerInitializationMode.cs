/*
 * Three modes; None is value 0, so it is the default.
 */
namespace ObleMex.Core.Domain.Enums
{
    public enum MultiPartnerInitializationMode
    {
        None,
        AllSelected,
        FirstSelected
    }
}

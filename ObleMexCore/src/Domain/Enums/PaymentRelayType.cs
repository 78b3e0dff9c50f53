/*
 * Two relay kinds: PG = 0, the default, and VAN = 1.
 */
namespace ObleMex.Core.Domain.Enums
{
    public enum PaymentRelayType
    {
        PG,
        VAN
    }
}

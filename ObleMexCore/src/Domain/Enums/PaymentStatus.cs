/*
 * Two states; APPROVED is value 0, so it is the default.
 */
namespace ObleMex.Core.Domain.Enums
{
    public enum PaymentStatus
    {
        APPROVED,
        CANCELED
    }
}

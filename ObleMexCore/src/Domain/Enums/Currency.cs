/*
 * Four currency codes, written as three-letter member names.
 */
namespace ObleMex.Core.Domain.Enums
{
    public enum Currency
    {
        KRW,
        USD,
        EUR,
        JPY
    }
}

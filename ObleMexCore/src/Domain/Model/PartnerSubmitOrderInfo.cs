/*
 * Carries the username that requests a partner order submission.
 */
namespace ObleMex.Core.Domain.Model
{
    public class PartnerSubmitOrderInfo
    {
        public string RequestUsername { get; set; }
    }
}

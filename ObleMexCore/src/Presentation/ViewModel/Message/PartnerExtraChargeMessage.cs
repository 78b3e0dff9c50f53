/*
 * Wraps a PartnerExtraCharge for messaging; the property can be replaced after construction.
 */
using ObleMex.Core.Presentation.Model;

namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class PartnerExtraChargeMessage
    {
        public PartnerExtraCharge ExtraCharge { get; set; }

        public PartnerExtraChargeMessage(PartnerExtraCharge extraCharge)
        {
            ExtraCharge = extraCharge;
        }
    }
}

/*
 * Carries the store address, the destination address and a distance as input for a store delivery
 * map.
 */
using ObleMex.Core.Domain.Model.Store;

namespace ObleMex.Core.Presentation.Model.Parameters
{
    public class StoreDeliveryMapParameters
    {
        public StoreAddress StoreAddress { get; set; }

        public StoreAddress DestAddress { get; set; }

        public double Distance { get; set; }
    }
}

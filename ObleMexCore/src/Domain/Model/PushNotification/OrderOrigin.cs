/*
 * Holds an optional identifier, a name and a Location for an order's origin.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model.PushNotification
{
    public class OrderOrigin
    {
        public long? Id { get; set; }
        public string OriginName { get; set; }

        public Location Origin { get; set; }
    }
}

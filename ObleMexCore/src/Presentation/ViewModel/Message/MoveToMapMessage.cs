/*
 * Property bag for a map move request: three address strings, coordinates, an order and a point
 * type. All are settable and none are checked.
 */
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class MoveToMapMessage
    {
        public string BaseAddress { get; set; }
        public string BunjiAddress { get; set; }
        public string RoadAddress { get; set; }
        public LatLng LatLng { get; set; }
        public Order Order { get; set; }
        public MonitoringSearchOption PointType { get; set; }
    }
}

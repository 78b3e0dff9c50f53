/*
 * Draws a store's map: its sales regions as polygons, the store position, a sales radius, and a
 * new order's origin and destination, converting LatLng values through Mapper. Store and order
 * pins are skipped when a coordinate is null or invalid, while regions and radius are sent as
 * given.
 */
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Map;

namespace ObleMex.Core.Presentation.Script
{
    public class StoreMapScriptExecutor : MapScriptExecutor
    {
        public void AddRegions(List<List<LatLng>> polygons)
        {
            ExecuteScript("addRegions", polygons.Select(
                    polygon => new List<MapCoordinate>(polygon.Select(
                        latLng => Mapper.Map<MapCoordinate>(latLng)))));
        }

        public void AddStore(LatLng latLng)
        {
            if (latLng?.IsValid != true)
            {
                return;
            }

            ExecuteScript("addStore", Mapper.Map<MapCoordinate>(latLng));
        }

        public void AddRadius(string radius)
        {
            ExecuteScript("addRadius", new SalesRadius { Radius = radius });
        }

        public void AddNewOrder(LatLng origLatLng, LatLng destLatLng)
        {
            if (origLatLng?.IsValid != true || destLatLng?.IsValid != true)
            {
                return;
            }

            // Only the two coordinates are filled in, so this pin carries no id, number or
            // delivery details.
            OrderPin orderPin = new OrderPin
            {
                Origin = Mapper.Map<OrderCoordinate>(origLatLng),
                Destination = Mapper.Map<OrderCoordinate>(destLatLng),
            };

            ExecuteScript("addNewOrder", orderPin);
        }

        public void ShowLegend()
        {
            ExecuteScript("showLegend");
        }
    }
}

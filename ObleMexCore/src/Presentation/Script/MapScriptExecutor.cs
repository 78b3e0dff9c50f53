/*
 * Adds the map commands shared by the map executors derived from it: moving to a point and
 * re-centering the map. Both skip a null or invalid LatLng, and otherwise send its latitude and
 * longitude as a MapCoordinate to the named script function.
 */
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Map;

namespace ObleMex.Core.Presentation.Script
{
    public class MapScriptExecutor : ScriptExecutorBase
    {
        public void MoveMapPoint(LatLng latlng)
        {
            if (latlng?.IsValid != true)
            {
                return;
            }

            MapCoordinate parameter = new MapCoordinate
            {
                Latitude = latlng.Latitude.Value,
                Longitude = latlng.Longitude.Value
            };

            ExecuteScript("moveMapPoint", parameter);
        }

        public void SetCenterMap(LatLng latlng)
        {
            if (latlng?.IsValid != true)
            {
                return;
            }

            MapCoordinate parameter = new MapCoordinate
            {
                Latitude = latlng.Latitude.Value,
                Longitude = latlng.Longitude.Value
            };

            ExecuteScript("setCenterMap", parameter);
        }
    }
}

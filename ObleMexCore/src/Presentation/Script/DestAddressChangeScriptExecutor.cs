/*
 * Controls the destination-change map: it centers the map on a location with a radius, moves the
 * destination marker, and switches the valid or invalid display state. Position calls with a null
 * or invalid LatLng are skipped, and the anonymous parameters give the script the property names
 * Lat, Lng and R.
 */
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Presentation.Script
{
    public class DestAddressChangeScriptExecutor : MapScriptExecutor
    {
        public void InitializeDestChangeMap(LatLng latlng, int radius)
        {
            if (latlng?.IsValid != true)
            {
                return;
            }

            var parameter = new { Lat = latlng.Latitude.Value, Lng = latlng.Longitude.Value, R = radius };
            ExecuteScript("initializeDestChangeMap", parameter);
        }

        public void MoveDestLocation(LatLng latlng)
        {
            if (latlng?.IsValid != true)
            {
                return;
            }

            var parameter = new { Lat = latlng.Latitude.Value, Lng = latlng.Longitude.Value };
            ExecuteScript("moveDestMarker", parameter);
        }

        public void SetValidState(bool isValid)
        {
            ExecuteScript(isValid ? "setValidState" : "setInvalidState");
        }
    }
}

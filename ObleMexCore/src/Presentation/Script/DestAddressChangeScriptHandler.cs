/*
 * Receives the destination-change map's callbacks through COM. The load signal raises
 * ScriptLoaded, and the moved marker's latitude and longitude are packed into a new LatLng and
 * raised as DestLocationChanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Presentation.Script
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class DestAddressChangeScriptHandler
    {
        public event EventHandler ScriptLoaded;
        public event EventHandler<LatLng> DestLocationChanged;

        public void Loaded()
        {
            this.ScriptLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void OnDestLocationChanged(double lat, double lng)
        {
            this.DestLocationChanged?.Invoke(this, new LatLng { Latitude = lat, Longitude = lng });
        }
    }
}

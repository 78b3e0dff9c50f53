/*
 * Shows a popup map with a store and a delivery destination, together with the destination address
 * text and the distance. SetParameters takes a StoreDeliveryMapParameters, builds the display
 * address and calls InitializeMap. The base class calls InitializeMap again once the map reports
 * that it has loaded. Only the call that finds both the parameters and a loaded map passes the two
 * coordinates to ScriptExecutor.AddNewOrder.
 */
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Model.Parameters;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class StoreDeliveryMapViewModel : StoreMapViewModelBase
    {
        private StoreDeliveryMapParameters _parameters;

        private string _destAddress;
        private double _distance;

        public string DestAdderess
        {
            get => _destAddress;
            set => SetProperty(ref _destAddress, value);
        }

        public double Distance
        {
            get => _distance;
            set => SetProperty(ref _distance, value);
        }

        public StoreDeliveryMapViewModel(IUserSettingsService userSettingsService) : base(userSettingsService) { }

        public StoreDeliveryMapViewModel()
        {
            if (IsInDesignMode)
            {
                DestAdderess = "서울시 중구 예시동 1-1/예시로 7길 2 예시빌";
                Distance = 4.6;
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        public override void SetParameters(params object[] parameters)
        {
            // Any other input is ignored, leaving the earlier values in place.
            if (parameters?.Length > 0 && parameters[0] is StoreDeliveryMapParameters p)
            {
                _parameters = p;

                StoreBeonjiAddress beonjiAddress = _parameters.DestAddress.BeonjiAddress;
                StoreRoadAddress roadAddress = _parameters.DestAddress.RoadAddress;

                // The region and the detail prefer the lot-number address and fall back to the
                // road address.
                string sido = beonjiAddress?.Sido ?? roadAddress?.Sido;
                string detail = beonjiAddress?.DetailAddress ?? roadAddress?.DetailAddress;
                // Blank parts are dropped, so when the road part is missing only the lot-number
                // text remains, with no " / " separator.
                string shortAddress = string.Join(" / ",
                    new List<string>() { beonjiAddress?.ShortAddressWithoutDetail, roadAddress?.RoadNameBuildingNo }
                    .Where(i => !string.IsNullOrWhiteSpace(i)));

                // A null part becomes an empty string in the interpolation, leaving only the
                // spaces around it.
                DestAdderess = $"{sido} {shortAddress} {detail}";
                Distance = _parameters.Distance;

                // Draws right away only if the map is already loaded; otherwise
                // InitializeMapCommand draws later.
                InitializeMap();
            }
        }

        protected override void InitializeMap()
        {
            // Exits until both the parameters and a loaded map are present.
            if (_parameters is null || !IsMapLoaded)
                return;

            ScriptExecutor.AddNewOrder(_parameters.StoreAddress.LatLng, _parameters.DestAddress.LatLng);
        }
    }
}

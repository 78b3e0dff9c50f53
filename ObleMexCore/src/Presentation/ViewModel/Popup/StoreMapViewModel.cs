/*
 * Shows one store's location on a map with its address as text. SetParameters saves the location
 * and address and then tries to draw. InitializeMap draws only when a location is set and
 * IsMapLoaded is true, so a call made before both are ready does nothing.
 */
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class StoreMapViewModel : StoreMapViewModelBase
    {
        private LatLng _location;

        private string _storeAddress;
        public string StoreAddress
        {
            get => _storeAddress;
            set => SetProperty(ref _storeAddress, value);
        }

        public StoreMapViewModel(IUserSettingsService userSettingsService) : base(userSettingsService) { }

        public StoreMapViewModel()
        {
            if (IsInDesignMode)
            {
                StoreAddress = "서울특별시 강남구 대치동 100-1 샘플빌라 A동 101호";
                return;
            }
            throw new DesignTimeConstructorException();
        }

        public override void SetParameters(params object[] parameters)
        {
            // Needs at least two parameters, a LatLng followed by a string; otherwise the map
            // stays empty.
            if (parameters == null || parameters.Length <= 1) return;
            if (parameters[0] is not LatLng location) return;
            if (parameters[1] is not string storeAddress) return;

            _location = location;
            StoreAddress = storeAddress;

            InitializeMap();
        }

        protected override void InitializeMap()
        {
            if (_location == null || !IsMapLoaded)
                return;

            // Adds the store marker, then centers the map on the same point.
            ScriptExecutor.AddStore(_location);
            ScriptExecutor.SetCenterMap(_location);
        }
    }
}

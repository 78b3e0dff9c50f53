/*
 * Shows a store's sales region as a web map drawn through StoreMapScriptExecutor, plus lists of
 * legal and administrative dong names. LoadAsync fetches the store detail and the sales region in
 * parallel into private fields, then calls InitializeMap. InitializeMapCommand calls InitializeMap
 * too, after setting the map-loaded flag. Two flags let InitializeMap draw only once both the data
 * and the map are ready, so whichever of the two finishes last triggers the drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Script;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup.SubPage
{
    public class StoreRegionViewModel : StoreManagementPartViewModelBase, IStoreManagementPart
    {
        private readonly IStoreService _storeService;
        /// <summary>
        /// Set by InitializeMapCommand and reset by each LoadAsync. Together with _isDataCompleted,
        /// it gates InitializeMap.
        /// </summary>
        private bool _isMapLoaded;
        private bool _isDataCompleted;

        private double? _radius;
        private Domain.Model.LatLng? _storeLocation;
        private List<List<Domain.Model.LatLng>>? _polygons;

        /// <summary>
        /// Legal dongs are the initial selection.
        /// </summary>
        private DongType _selectedDongType = DongType.Legal;
        private bool _isLoading;
        private List<string> _adminDongs;
        private List<string> _legalDongs;

        private ICommand? _initializeMapCommand;

        public override string Title => Properties.Resources.region_info;

        public Uri MapUri { get; }

        public StoreMapScriptExecutor ScriptExecutor { get; } = new StoreMapScriptExecutor();

        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
        public List<string> AdminDongs { get => _adminDongs; set => SetProperty(ref _adminDongs, value); }
        public List<string> LegalDongs { get => _legalDongs; set => SetProperty(ref _legalDongs, value); }
        public DongType SelectedDongType { get => _selectedDongType; set => SetProperty(ref _selectedDongType, value); }

        public ICommand InitializeMapCommand => _initializeMapCommand ??= new RelayCommand(() =>
        {
            _isMapLoaded = true;
            InitializeMap();
        });

        public StoreRegionViewModel(
            IStoreService storeService,
            IUserSettingsService userSettingsService,
            Service.Interface.IAlertService alertService,
            Application.Service.Interface.IApiErrorService apiErrorService,
            IAuthService authService)
            : base(userSettingsService, alertService, apiErrorService, authService)
        {
            _storeService = storeService;

            // The construction time, converted by ConvertToTimestamp, is appended as a query
            // value, so instances created at different times get different map URLs.
            MapUri = new Uri($"{userSettingsService.StoreMapUrl}?timestamp={DateTime.Now.ConvertToTimestamp()}");
        }

        public StoreRegionViewModel()
        {
            if (IsInDesignMode)
            {
                LegalDongs = new List<string>() { "삼성동", "삼성동", "삼성동", "삼성동", "삼성동", "삼성동", "삼성동", "삼성동", "삼성동", "삼성동", "삼성동" };
                AdminDongs = new List<string>() { "삼성1동", "삼성1동", "삼성1동", "삼성1동", "삼성1동", "삼성1동", "삼성1동", "삼성1동", "삼성1동", "삼성1동" };
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        public override async Task LoadAsync()
        {
            // Both flags are reset here. After a reload, InitializeMapCommand must run again
            // before anything is drawn, even if the map had loaded before.
            _isMapLoaded = false;
            _isDataCompleted = false;

            IsLoading = true;
            // The two requests write different fields and run concurrently. A failed request
            // reports its error and leaves its fields as they were, and drawing still goes ahead
            // with whatever is set.
            await Task.WhenAll(GetStoreDetailAsync(), GetRegionAsync());
            _isDataCompleted = true;

            InitializeMap();
            IsLoading = false;
        }

        private void InitializeMap()
        {
            // Nothing is drawn until the data and the map are both ready; the call that arrives
            // first just returns.
            if (_isDataCompleted == false || _isMapLoaded == false)
                return;

            if (_polygons is not null)
                ScriptExecutor.AddRegions(_polygons);

            if (_storeLocation is not null)
            {
                ScriptExecutor.AddStore(_storeLocation);

                // The map is centred on the store only when there is no polygon, whether the list
                // is null or empty.
                if ((_polygons == null) || (_polygons.Any() == false))
                    ScriptExecutor.SetCenterMap(_storeLocation);
            }

            // A null radius compares false, as zero does. A radius of 3 is sent as "3km".
            if (_radius > 0)
                ScriptExecutor.AddRadius($"{_radius}km");

            // The legend is shown on every draw that passes the readiness check.
            ScriptExecutor.ShowLegend();
        }

        private async Task GetRegionAsync()
        {
            var response = await _storeService.GetStoreSalesRegionAsync(StoreId);

            if (response.IsSuccess)
            {
                // A missing polygon leaves _polygons null, which skips AddRegions and lets the
                // store centre the map.
                _polygons = response.Data.Polygon?.Points;
                _radius = response.Data.Radius;
                // StoreSalesRegionAddresses is assumed non-null on success.
                LegalDongs = response.Data.StoreSalesRegionAddresses.LegalDongs;
                AdminDongs = response.Data.StoreSalesRegionAddresses.AdminDongs;
            }
            else
            {
                HandleError(response.Error);
            }
        }

        private async Task GetStoreDetailAsync()
        {
            var response = await _storeService.FindStoreDetailAsync(StoreId);

            if (response.IsSuccess)
            {
                // Only the store's coordinates are kept from the detail; InitializeMap uses them
                // for the marker and, when there is no polygon, the map centre.
                _storeLocation = response.Data.StoreAddresses.LatLng;
            }
            else
            {
                HandleError(response.Error);
            }
        }
    }
}

/*
 * Base for popup view models that show a map page loaded from a URL and draw into it through
 * StoreMapScriptExecutor. The URL comes from user settings with the current timestamp appended as
 * a query parameter. InitializeMapCommand runs when the map has loaded; it sets IsMapLoaded first
 * and then calls the subclass's InitializeMap, so that check passes.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Script;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public abstract class StoreMapViewModelBase : ManagerViewModelBase
    {
        protected bool IsMapLoaded
        {
            get;
            private set;
        }

        private ICommand _initializeMapCommand;

        public Uri MapUri { get; }
        public StoreMapScriptExecutor ScriptExecutor { get; } = new();
        public ICommand InitializeMapCommand => _initializeMapCommand ?? (_initializeMapCommand = new RelayCommand(() =>
        {
            IsMapLoaded = true;
            InitializeMap();
        }));

        protected StoreMapViewModelBase(IUserSettingsService userSettingsService)
        {
            MapUri = new Uri($"{userSettingsService.StoreMapUrl}?timestamp={DateTime.Now.ConvertToTimestamp()}");
        }

        /// <summary>
        /// Used by the design-time constructors; MapUri stays null.
        /// </summary>
        protected StoreMapViewModelBase() { }

        protected abstract void InitializeMap();
    }
}

using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.View;

namespace ObleMex.Service
{
    /// <summary>
    /// Opens the screens named by <see cref="ViewModelType"/>. Views are found by class name at run
    /// time (<see cref="NavigationHelper.GetViewName"/>) and shown by their <see cref="ViewAttribute"/>:
    /// Page = hosted in the main window; Dialog = top-level, not blocking; Popup = modal, owned by
    /// the main window; PopupDependant = modal, owned by the active window; Window = modal, one per
    /// view, closed by <see cref="SingleViewsClear"/>. Modal screens make NavigateTo return only
    /// when they close, so callers can listen for their reply around the call.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(NavigationService));

        /// <summary>
        /// Run by the dock button of a floating tab: the tab goes back to the tab strip.
        /// </summary>
        public static readonly RoutedUICommand DockTabCommand = new RoutedUICommand("도킹", nameof(DockTabCommand), typeof(NavigationService));

        /// <summary>
        /// Windows opened here, oldest first.
        /// </summary>
        private readonly List<Window> _windows = new();

        /// <summary>
        /// The open Window-type views, one per view class.
        /// </summary>
        private readonly Dictionary<Type, Window> _singleViews = new();

        /// <summary>
        /// Pages of the current main window, made once each so they keep their state between menus.
        /// </summary>
        private readonly Dictionary<ViewModelType, FrameworkElement> _pages = new();

        private MainWindow _mainWindow;

        public ManagerViewModelBase PageContainerViewModel => (_mainWindow?.pageHost.Content as FrameworkElement)?.DataContext as ManagerViewModelBase;

        public void NavigateTo(ViewModelType type)
        {
            Navigate(type, null, NavigationHelper.GetCallerType(new StackTrace(), typeof(NavigationService)));
        }

        public void NavigateTo(ViewModelType type, params object[] parameters)
        {
            Navigate(type, parameters, NavigationHelper.GetCallerType(new StackTrace(), typeof(NavigationService)));
        }

        /// <summary>
        /// Closes the window of the view model that calls it.
        /// </summary>
        public void Remove()
        {
            var callerType = NavigationHelper.GetCallerType(new StackTrace(), typeof(NavigationService));

            UIThreadHelper.UIDispatcher.CheckInvoke(() => _windows.LastOrDefault(w => callerType.IsInstanceOfType(w.DataContext))?.Close());
        }

        /// <summary>
        /// Closes the window showing <paramref name="dataContext"/>; a view model of a part of a
        /// screen has no window of its own, and nothing is closed.
        /// </summary>
        public void Remove(ManagerViewModelBase dataContext)
        {
            UIThreadHelper.UIDispatcher.CheckInvoke(() => _windows.LastOrDefault(w => w.DataContext == dataContext)?.Close());
        }

        public void SingleViewsClear()
        {
            UIThreadHelper.UIDispatcher.CheckInvoke(() =>
            {
                foreach (var window in _singleViews.Values.ToList())
                {
                    window.Close();
                }
                _singleViews.Clear();
            });
        }

        /// <summary>
        /// Floats a tab dragged out of a tab strip whose DataContext is a
        /// <see cref="TabDockViewModelBase"/>: the tab leaves the strip and is shown in a
        /// <see cref="FloatingWindow"/> at <paramref name="screenPosition"/> (device pixels). Closing
        /// that window docks the tab again when it was closed by <see cref="DockTabCommand"/>, and
        /// otherwise ends the tab.
        /// </summary>
        public static void FloatTab(FrameworkElement tabStrip, object item, Point screenPosition)
        {
            if (tabStrip.DataContext is not TabDockViewModelBase tabDock || item is not FloatableTabViewModelBase tab)
            {
                return;
            }

            // Floated first, so closing the docked tab does not clean it up.
            tabDock.FloatItemCommand.Execute(tab);
            tabDock.CloseDockingItemCommand.Execute(tab);

            var window = new FloatingWindow { Owner = Window.GetWindow(tabStrip) };
            // The tab strip's template for the tab's content (e.g. MonitoringView for MonitoringViewModel).
            if (tabStrip.TryFindResource(new DataTemplateKey(tab.GetType())) is DataTemplate template)
            {
                window.contentControl.ContentTemplate = template;
            }
            window.contentControl.Content = tab;

            var fromDevice = PresentationSource.FromVisual(tabStrip)?.CompositionTarget.TransformFromDevice ?? Matrix.Identity;
            var position = fromDevice.Transform(screenPosition);
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = position.X;
            window.Top = position.Y;

            window.CommandBindings.Add(new CommandBinding(DockTabCommand, (s, e) =>
            {
                window.IsDocking = true;
                window.Close();
            }));
            window.Closed += (s, e) =>
            {
                tabDock.CloseFloatingItemCommand.Execute(tab);
                if (window.IsDocking)
                {
                    tabDock.DockItemCommand.Execute(tab);
                }
                else
                {
                    // The tab is gone for good, as a docked tab that is closed.
                    tab.Cleanup();
                }
            };

            WeakReferenceMessenger.Default.Send(new AnalyticsSendViewMessage(window));
            window.Show();
        }

        private void Navigate(ViewModelType type, object[] parameters, Type callerType)
        {
            UIThreadHelper.UIDispatcher.CheckInvoke(() =>
            {
                var viewType = NavigationHelper.FindType<FrameworkElement>(Assembly.GetExecutingAssembly(), NavigationHelper.GetViewName(type));
                if (viewType == null)
                {
                    _logger.Warn($"No view for {type}.");
                    return;
                }

                var attribute = viewType.GetCustomAttribute<ViewAttribute>() ?? new ViewAttribute(ViewType.Popup);
                if (attribute.Type == ViewType.Page)
                {
                    ShowPage(type, viewType);
                    return;
                }

                if (attribute.Type == ViewType.Window && _singleViews.TryGetValue(viewType, out var openedView))
                {
                    openedView.Activate();
                    return;
                }

                ShowWindow(type, viewType, attribute, parameters, callerType);
            });
        }

        private void ShowPage(ViewModelType type, Type viewType)
        {
            if (_mainWindow == null)
            {
                return;
            }

            if (!_pages.TryGetValue(type, out var page))
            {
                // Pages take their view model from the locator in their constructor.
                page = (FrameworkElement)Activator.CreateInstance(viewType);
                _pages[type] = page;
            }

            _mainWindow.pageHost.Content = page;
            WeakReferenceMessenger.Default.Send(new AnalyticsSendViewMessage(page));
        }

        private void ShowWindow(ViewModelType type, Type viewType, ViewAttribute attribute, object[] parameters, Type callerType)
        {
            var viewModel = CreateViewModel(type, attribute);
            if (viewModel != null)
            {
                viewModel.SetCallViewModelType(callerType);
                // Only a navigation with parameters passes them on: some screens change mode on any call.
                if (parameters != null)
                {
                    viewModel.SetParameters(parameters);
                }
            }

            var window = (Window)Activator.CreateInstance(viewType);
            window.DataContext = viewModel;

            if (viewModel != null)
            {
                window.Loaded += (s, e) => viewModel.LoadedCommand.Execute(null);
                window.Closing += (s, e) => viewModel.ClosingCommand.Execute(e);
                window.Closed += (s, e) => viewModel.ClosedCommand.Execute(null);
            }
            window.Closed += (s, e) => OnWindowClosed(window, viewType);
            _windows.Add(window);

            WeakReferenceMessenger.Default.Send(new AnalyticsSendViewMessage(window));

            switch (attribute.Type)
            {
                case ViewType.Dialog:
                    if (type == ViewModelType.Main || type == ViewModelType.Login)
                    {
                        // Login and the main window are the application's main window in turn;
                        // neither is owned by the other, so closing one leaves the other open.
                        if (window is MainWindow mainWindow)
                        {
                            _mainWindow = mainWindow;
                        }
                        Application.Current.MainWindow = window;
                    }
                    else if (attribute.HasOwner)
                    {
                        SetOwner(window, Application.Current.MainWindow);
                    }
                    window.Show();
                    break;

                case ViewType.PopupDependant:
                    SetOwner(window, Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current.MainWindow);
                    window.ShowDialog();
                    break;

                default:
                    if (attribute.Type == ViewType.Window)
                    {
                        _singleViews[viewType] = window;
                    }
                    SetOwner(window, Application.Current.MainWindow);
                    window.ShowDialog();
                    break;
            }
        }

        private static ManagerViewModelBase CreateViewModel(ViewModelType type, ViewAttribute attribute)
        {
            var viewModelType = NavigationHelper.FindType<ManagerViewModelBase>(typeof(ManagerViewModelBase).Assembly, NavigationHelper.GetViewModelName(type, attribute.VMType));
            if (viewModelType == null)
            {
                return null;
            }

            return Ioc.Default.GetService(viewModelType) as ManagerViewModelBase;
        }

        /// <summary>
        /// An owner must be another window that has been shown.
        /// </summary>
        private static void SetOwner(Window window, Window owner)
        {
            if (owner != null && owner != window && owner.IsLoaded)
            {
                window.Owner = owner;
            }
        }

        private void OnWindowClosed(Window window, Type viewType)
        {
            _windows.Remove(window);

            if (_singleViews.TryGetValue(viewType, out var singleView) && singleView == window)
            {
                _singleViews.Remove(viewType);
            }

            if (window == _mainWindow)
            {
                _mainWindow = null;
                _pages.Clear();
            }
        }
    }
}

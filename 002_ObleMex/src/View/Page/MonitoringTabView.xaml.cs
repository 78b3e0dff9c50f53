using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ChromeTabs;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page;

namespace ObleMex.View.Page
{
    /// <summary>
    /// MonitoringTabView.xaml에 대한 상호 작용 논리
    /// </summary>
    [View(ViewType.Page), Description("관제")]
    public partial class MonitoringTabView : UserControl
    {
        public MonitoringTabView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so this view model replaces any DataContext the XAML
            // assigned, for every binding.
            DataContext = ViewModelLocator.GetInstance<MonitoringTabViewModel>();
        }

        /// <summary>
        /// A tab dragged out of the strip floats in its own window. It is counted as floating before
        /// its docked copy closes, so closing that copy does not clean it up. When the window closes
        /// the tab docks again if the window asked for it; otherwise it stops floating and is cleaned up.
        /// </summary>
        private void ChromeTabControl_TabTearOff(object sender, TabTearOffEventArgs e)
        {
            if (DataContext is not MonitoringTabViewModel viewModel || e.Item is not FloatableTabViewModelBase item)
                return;

            viewModel.FloatItemCommand.Execute(item);
            viewModel.CloseDockingItemCommand.Execute(item);

            // The event gives device pixels; the window is placed in device-independent units.
            var position = PresentationSource.FromVisual(this)?.CompositionTarget?.TransformFromDevice.Transform(e.ScreenPosition) ?? e.ScreenPosition;
            var window = new FloatingWindow { Left = position.X, Top = position.Y };
            window.contentControl.Content = item;
            window.Closed += (_, _) =>
            {
                // Docked before it leaves the floating list, so the add limit is checked with it docked.
                if (window.IsDocking)
                    viewModel.DockItemCommand.Execute(item);
                viewModel.CloseFloatingItemCommand.Execute(item);
                if (!window.IsDocking)
                    item.Cleanup();
            };
            window.Show();
        }
    }
}

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ChromeTabs;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page;
using ObleMex.Service;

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
        /// A tab dragged out of the strip floats in its own window.
        /// </summary>
        private void ChromeTabControl_TabTearOff(object sender, TabTearOffEventArgs e)
        {
            NavigationService.FloatTab((FrameworkElement)sender, e.Item, e.ScreenPosition);
        }
    }
}

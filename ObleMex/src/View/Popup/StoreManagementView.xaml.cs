/*
 * Code-behind for a WPF window tagged ViewType.Window; its constructor only loads the XAML layout.
 */
using System.Windows;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class StoreManagementView : Window
    {
        public StoreManagementView()
        {
            InitializeComponent();
        }
    }
}

/*
 * WPF window tagged ViewType.Window whose constructor just loads its XAML layout.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class StoreMapView : Window
    {
        public StoreMapView()
        {
            InitializeComponent();
        }
    }
}

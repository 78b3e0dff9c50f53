/*
 * WPF window tagged ViewType.Window; its constructor just loads the XAML-defined layout.
 */
using System.Windows;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class OrderListView : Window
    {
        public OrderListView()
        {
            InitializeComponent();
        }
    }
}

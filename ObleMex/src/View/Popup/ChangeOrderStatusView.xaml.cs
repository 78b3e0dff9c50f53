/*
 * Code-behind for a WPF window tagged as a popup bound to ViewModelType.ChangeOrderStatus; it only
 * loads its XAML.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup, ViewModelType.ChangeOrderStatus)]
    public partial class ChangeOrderStatusView : Window
    {
        public ChangeOrderStatusView()
        {
            InitializeComponent();
        }
    }
}

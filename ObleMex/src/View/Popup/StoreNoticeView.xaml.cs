/*
 * Code-behind for a WPF window tagged ViewType.Window; construction does nothing beyond loading
 * its XAML.
 */
using System.Windows;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class StoreNoticeView : Window
    {
        public StoreNoticeView()
        {
            InitializeComponent();
        }
    }
}

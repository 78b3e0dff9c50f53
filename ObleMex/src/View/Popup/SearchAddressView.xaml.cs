/*
 * Window tagged ViewType.Popup whose code-behind does nothing except load the content defined in
 * its XAML.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup)]
    public partial class SearchAddressView : Window
    {
        public SearchAddressView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Window tagged ViewType.Popup with HasOwner set; its constructor only loads the content defined
 * in XAML.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup, HasOwner = true)]
    public partial class DestAddressChangeView : Window
    {
        public DestAddressChangeView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Window tagged ViewType.Popup; its constructor only loads the XAML-defined content, with no other
 * logic.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup)]
    public partial class StoreDeliveryRequestView : Window
    {
        public StoreDeliveryRequestView()
        {
            InitializeComponent();
        }
    }
}

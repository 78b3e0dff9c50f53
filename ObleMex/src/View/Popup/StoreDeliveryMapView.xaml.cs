/*
 * Window registered as a popup view; the constructor only loads its XAML.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;

namespace ObleMex.View.Popup
{
  [View(ViewType.Popup)]
  public partial class StoreDeliveryMapView : Window
  {
    public StoreDeliveryMapView()
    {
      this.InitializeComponent();
    }
  }
}

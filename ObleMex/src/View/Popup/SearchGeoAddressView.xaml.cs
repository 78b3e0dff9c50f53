/*
 * Window registered as a popup view; construction only initializes the XAML-declared components.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View.Popup
{
  [View(ViewType.Popup)]
  public partial class SearchGeoAddressView : Window
  {
    public SearchGeoAddressView()
    {
      this.InitializeComponent();
    }
  }
}

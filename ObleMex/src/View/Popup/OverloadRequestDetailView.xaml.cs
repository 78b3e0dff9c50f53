/*
 * Window registered as a popup view; the constructor only initializes the components defined in
 * its XAML.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View.Popup
{
  [View(ViewType.Popup)]
  public partial class OverloadRequestDetailView : Window
  {
    public OverloadRequestDetailView()
    {
      this.InitializeComponent();
    }
  }
}

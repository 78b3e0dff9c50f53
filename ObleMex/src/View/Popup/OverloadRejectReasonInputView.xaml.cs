/*
 * Window registered as a popup view; its code-behind holds no logic beyond loading the XAML
 * layout.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View.Popup
{
  [View(ViewType.Popup)]
  public partial class OverloadRejectReasonInputView : Window
  {
    public OverloadRejectReasonInputView()
    {
      this.InitializeComponent();
    }
  }
}

/*
 * Window registered as a popup view; its code-behind holds no behavior beyond loading the XAML
 * markup.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View.Popup
{
  [View(ViewType.Popup)]
  public partial class PreemptiveAssignmentView : Window
  {
    public PreemptiveAssignmentView()
    {
      this.InitializeComponent();
    }
  }
}

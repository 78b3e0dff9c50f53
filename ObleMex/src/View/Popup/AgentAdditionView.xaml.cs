/*
 * Window registered as a popup view; construction only loads its XAML layout.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;

namespace ObleMex.View.Popup
{
  [View(ViewType.Popup)]
  public partial class AgentAdditionView : Window
  {
    public AgentAdditionView()
    {
      this.InitializeComponent();
    }
  }
}

/*
 * Window registered as a popup view; its constructor does nothing but initialize the XAML
 * components.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;

namespace ObleMex.View.Popup
{
  [View(ViewType.Popup)]
  public partial class AgentAssignmentConfirmationView : Window
  {
    public AgentAssignmentConfirmationView()
    {
      this.InitializeComponent();
    }
  }
}

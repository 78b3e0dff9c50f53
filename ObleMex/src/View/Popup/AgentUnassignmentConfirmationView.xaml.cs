/*
 * Window registered as a popup view; the code-behind only initializes the components declared in
 * XAML.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;

namespace ObleMex.View.Popup
{
  [View(ViewType.Popup)]  
  public partial class AgentUnassignmentConfirmationView : Window
  {
    public AgentUnassignmentConfirmationView()
    {
      this.InitializeComponent();
    }
  }
}

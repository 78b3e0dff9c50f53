/*
 * Window registered as a dialog view; its constructor only loads the XAML-defined layout.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View
{
  [View(ViewType.Dialog)]
  public partial class LoginView : Window
  {
    public LoginView()
    {
      this.InitializeComponent();
    }
  }
}

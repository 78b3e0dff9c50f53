/*
 * Window registered as a dialog view; the constructor only loads its XAML.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;

namespace ObleMex.View
{
  [View(ViewType.Dialog)]
  public partial class MainWindow : Window
  {
    public MainWindow()
    {
      this.InitializeComponent();
    }
  }
}

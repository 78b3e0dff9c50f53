/*
 * WPF window marked as a dialog with an instance view-model type; its code-behind only loads the
 * XAML markup.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View
{
  [View(ViewType.Dialog, ViewModelType.Instance)]
  public partial class AgentMonitoringView : Window
  {
    public AgentMonitoringView()
    {
      this.InitializeComponent();
    }
  }
}

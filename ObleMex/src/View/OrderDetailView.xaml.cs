/*
 * Window registered as a dialog with HasOwner set to false and a Description of "오더 상세"; the
 * constructor only loads its XAML.
 */
using System.ComponentModel;
using System.Windows;

using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View
{
  /// <summary>
  /// OrderDetailView.xaml에 대한 상호 작용 논리
  /// </summary>
  [View(ViewType.Dialog, HasOwner = false)]
  [Description("오더 상세")]
  public partial class OrderDetailView : Window
  {
    public OrderDetailView()
    {
      this.InitializeComponent();
    }
  }
}

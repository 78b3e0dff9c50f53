/*
 * WPF window tagged as a popup for ViewModelType.OrderAssignment; the constructor only loads its
 * XAML markup.
 */
using System.Windows;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup, ViewModelType.OrderAssignment)]
    public partial class OrderAssignmentView : Window
    {
        public OrderAssignmentView()
        {
            this.InitializeComponent();
        }
    }
}

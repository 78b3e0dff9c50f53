/*
 * Window tagged ViewType.Popup and paired with the MultiOrdersAssignment view model type;
 * constructing it only loads its XAML content.
 */
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup, ViewModelType.MultiOrdersAssignment)]
    public partial class MultiOrdersAssignmentView : Window
    {
        public MultiOrdersAssignmentView()
        {
            InitializeComponent();
        }
    }
}

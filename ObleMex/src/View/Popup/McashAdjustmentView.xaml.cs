/*
 * Window tagged ViewType.Popup with the McashAdjustment view model type; its code-behind only
 * loads the XAML content.
 */
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup, ViewModelType.McashAdjustment)]
    public partial class McashAdjustmentView : Window
    {
        public McashAdjustmentView()
        {
            InitializeComponent();
        }
    }
}

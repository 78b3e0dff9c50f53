/*
 * Window tagged PopupDependant with the Tip view model type and HasOwner set; it only loads its
 * XAML.
 */
using System.Windows;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View.Popup
{
    [View(ViewType.PopupDependant, ViewModelType.Tip, HasOwner = true)]
    public partial class McashAdjustmentTipView : Window
    {
        public McashAdjustmentTipView()
        {
            InitializeComponent();
        }
    }
}

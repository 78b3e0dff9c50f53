/*
 * Window tagged ViewType.Popup and paired with the McashAdjustmentTargetAgents view model type;
 * its constructor only loads the XAML-defined content.
 */
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup, ViewModelType.McashAdjustmentTargetAgents)]
    public partial class McashAdjustmentTargetAgentsView : Window
    {
        public McashAdjustmentTargetAgentsView()
        {
            InitializeComponent();
        }
    }
}

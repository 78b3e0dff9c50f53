/*
 * Popup window whose constructor only loads its XAML-defined layout, with no further code-behind
 * logic.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup)]
    public partial class McashPendingHistoryView : Window
    {
        public McashPendingHistoryView()
        {
            InitializeComponent();
        }
    }
}

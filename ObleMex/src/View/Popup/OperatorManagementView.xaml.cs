/*
 * Code-behind for a WPF window tagged ViewType.Window; all behaviour beyond loading XAML lives
 * elsewhere.
 */
using System.Windows;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class OperatorManagementView : Window
    {
        public OperatorManagementView()
        {
            InitializeComponent();
        }
    }
}

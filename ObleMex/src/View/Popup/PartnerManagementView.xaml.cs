/*
 * Code-behind for a WPF window tagged ViewType.Window; constructing it only loads its XAML markup.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class PartnerManagementView : Window
    {
        public PartnerManagementView()
        {
            InitializeComponent();
        }
    }
}

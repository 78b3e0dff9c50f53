/*
 * WPF window tagged ViewType.Window, carrying no logic of its own beyond loading its XAML markup.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class PartnerSelectionForAdminView : Window
    {
        public PartnerSelectionForAdminView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Window tagged ViewType.Popup; the constructor only loads its XAML-defined content, with no other
 * logic.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup)]
    public partial class PrivacyAndTermsView : Window
    {
        public PrivacyAndTermsView()
        {
            InitializeComponent();
        }
    }
}

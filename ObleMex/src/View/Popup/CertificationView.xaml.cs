/*
 * Window tagged ViewType.Popup, with no logic beyond loading its XAML-defined content in the
 * constructor.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup)]
    public partial class CertificationView : Window
    {
        public CertificationView()
        {
            InitializeComponent();
        }
    }
}

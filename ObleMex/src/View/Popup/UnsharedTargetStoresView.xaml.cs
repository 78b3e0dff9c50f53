/*
 * Window tagged ViewType.Popup whose constructor only loads its XAML-defined content, with no
 * further logic.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup)]
    public partial class UnsharedTargetStoresView : Window
    {
        public UnsharedTargetStoresView()
        {
            InitializeComponent();
        }
    }
}

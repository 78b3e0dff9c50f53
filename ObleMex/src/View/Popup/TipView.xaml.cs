/*
 * WPF window tagged ViewType.Popup with no view-model type; constructor only loads XAML.
 */
using System.Windows;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View.Popup
{
    [View(ViewType.Popup)]
    public partial class TipView : Window
    {
        public TipView()
        {
            InitializeComponent();
        }
    }
}

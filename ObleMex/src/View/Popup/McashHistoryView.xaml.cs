/*
 * WPF window code-behind tagged ViewType.Window, whose constructor does nothing but load its XAML
 * layout.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class McashHistoryView : Window
    {
        public McashHistoryView()
        {
            InitializeComponent();
        }
    }
}

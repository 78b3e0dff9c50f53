/*
 * Code-behind for a WPF window tagged ViewType.Window; its constructor only loads the XAML markup.
 */
using System.Windows;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class AnnouncementView : Window
    {
        public AnnouncementView()
        {
            InitializeComponent();
        }
    }
}

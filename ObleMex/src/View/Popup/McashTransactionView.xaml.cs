/*
 * WPF window marked ViewType.Window through the View attribute; construction just loads its XAML
 * markup.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.Window)]
    public partial class McashTransactionView : Window
    {
        public McashTransactionView()
        {
            InitializeComponent();
        }
    }
}

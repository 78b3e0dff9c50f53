/*
 * WPF UserControl with no View attribute; its constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObleMex.View.Popup.SubPage
{
    public partial class AgentUnsharedStoresView : UserControl
    {
        public AgentUnsharedStoresView()
        {
            InitializeComponent();
        }
    }
}

/*
 * WPF UserControl code-behind without a View attribute; constructor only loads XAML.
 */
using System.Windows.Controls;

namespace ObleMex.View.Popup.SubPage
{
    public partial class AgentBasicView : UserControl
    {
        public AgentBasicView()
        {
            InitializeComponent();
        }
    }
}

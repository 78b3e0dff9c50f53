/*
 * WPF UserControl with no View attribute; its constructor does nothing but load its XAML markup.
 */
using System.Windows.Controls;

namespace ObleMex.View.Popup.SubPage
{
    public partial class McashTransactionRefundView : UserControl
    {
        public McashTransactionRefundView()
        {
            this.InitializeComponent();
        }
    }
}

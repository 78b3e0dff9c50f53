/*
 * WPF UserControl without a View attribute whose constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace ObleMex.View.Popup.SubPage
{
    public partial class McashTransactionTransferView : UserControl
    {
        public McashTransactionTransferView()
        {
            this.InitializeComponent();
        }
    }
}

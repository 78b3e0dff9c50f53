/*
 * User control with no code beyond loading its XAML layout at construction.
 */
using System.Windows.Controls;

namespace ObleMex.View.Page.SubPage
{
    public partial class ToastView : UserControl
    {
        public ToastView()
        {
            InitializeComponent();
        }
    }
}

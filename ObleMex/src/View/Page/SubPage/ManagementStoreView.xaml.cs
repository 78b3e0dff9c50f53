/*
 * WPF user control whose constructor only loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace ObleMex.View.Page.SubPage
{
    public partial class ManagementStoreView : UserControl
    {
        public ManagementStoreView()
        {
            InitializeComponent();
        }
    }
}

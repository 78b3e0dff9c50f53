/*
 * Code-behind holds no logic; InitializeComponent builds this control from its XAML markup.
 */
using System.Windows.Controls;

namespace ObleMex.View.Page.SubPage
{
    public partial class SettingAnnouncementView : UserControl
    {
        public SettingAnnouncementView()
        {
            InitializeComponent();
        }
    }

}

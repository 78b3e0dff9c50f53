using System.Windows.Controls;

namespace ObleMex.View.Page.SubPage
{
    /// <summary>
    /// SettingPreferencesView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingPreferencesView : UserControl
    {
        public SettingPreferencesView()
        {
            // No DataContext is set here, so bindings inherit it from the hosting element.
            InitializeComponent();
        }
    }
}

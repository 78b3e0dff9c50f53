using System.Windows.Controls;

namespace ObleMex.View.Page.SubPage
{
    /// <summary>
    /// SettingPrivacyTermsView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingPrivacyTermsView : UserControl
    {
        public SettingPrivacyTermsView()
        {
            // No DataContext is set here, so bindings inherit it from the hosting element.
            InitializeComponent();
        }
    }
}

using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
    [View(ViewType.PopupDependant, ViewModelType.DataGridColumnSetting)]
    public partial class DataGridColumnSettingView : Window
    {
        public DataGridColumnSettingView()
        {
            // Creates the XAML-declared elements; keep this ahead of any control access.
            InitializeComponent();
        }
    }
}

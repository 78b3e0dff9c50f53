using System.Windows.Controls;

namespace ObleMex.View.Page;

/// <summary>
/// MonitoringView.xaml에 대한 상호 작용 논리
/// </summary>
public partial class MonitoringView : UserControl
{
    public MonitoringView()
    {
        // No DataContext is set here, so bindings inherit it from the hosting element.
        InitializeComponent();
    }
}

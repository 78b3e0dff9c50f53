using System.Windows.Controls;

namespace ObleMex.View.Popup.SubPage;

/// <summary>
/// StoreRegionView.xaml에 대한 상호작용 논리
/// </summary>
public partial class StoreRegionView : UserControl
{
    public StoreRegionView()
    {
        // No DataContext is set here, so bindings inherit it from the hosting element.
        InitializeComponent();
    }
}

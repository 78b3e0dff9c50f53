using System.Windows.Controls;

namespace ObleMex.View.Popup.SubPage;

/// <summary>
/// StoreBasicView.xaml에 대한 상호작용 논리
/// </summary>
public partial class StoreBasicView : UserControl
{
    public StoreBasicView()
    {
        // No DataContext is set here, so bindings inherit it from the hosting element.
        InitializeComponent();
    }
}

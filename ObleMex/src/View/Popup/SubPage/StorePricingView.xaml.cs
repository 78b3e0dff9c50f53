using System.Windows.Controls;

namespace ObleMex.View.Popup.SubPage;

/// <summary>
/// StorePricingView.xaml에 대한 상호 작용 논리
/// </summary>
public partial class StorePricingView : UserControl
{
    public StorePricingView()
    {
        // No DataContext is set here, so bindings inherit it from the hosting element.
        InitializeComponent();
    }
}

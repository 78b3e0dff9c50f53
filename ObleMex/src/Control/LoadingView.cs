using System.Windows;

namespace ObleMex.Control;

/// <summary>
/// Overlay shown over content while it loads. Its look comes from Themes/Generic.xaml.
/// </summary>
public class LoadingView : System.Windows.Controls.Control
{
    static LoadingView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(LoadingView), new FrameworkPropertyMetadata(typeof(LoadingView)));
    }
}

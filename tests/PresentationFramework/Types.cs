// Test-only shim (see the project file): the types ObleMexCore names in its fields and signatures,
// declared only so that its types load under Mono. None of them does anything.

namespace Microsoft.Win32
{
    public class CommonDialog { }
    public class FileDialog { }
    public class SaveFileDialog { }
}

namespace System.ComponentModel
{
    public class DesignerProperties
    {
        public static bool GetIsInDesignMode(System.Windows.DependencyObject element) => false;
    }
}

namespace System.Windows
{
    public class Application { }
    public class FrameworkElement { }
    public enum MessageBoxButton { }
    public enum MessageBoxImage { }
    public enum MessageBoxResult { }
    public class Window
    {
        public string Title { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class ContentControl { }
    public class DataGrid { }
    public class DataGridColumn { }
    public class Expander { }
    public class ItemCollection { }
    public class ItemsControl { }
    public class TextBlock { }
    public class TextBox { }
    public enum UndoAction { }
    public class WebBrowser { }
}

namespace System.Windows.Data
{
    public class CollectionView { }
}

// Test-only shim (see the project file): the types ObleMexCore names in its fields and signatures,
// declared only so that its types load under Mono. None of them does anything.

namespace System.Windows
{
    public interface IInputElement { }
    public class UIElement { }
    public enum Visibility { }
}

namespace System.Windows.Input
{
    public class KeyEventArgs { }
    public class Keyboard { }
    public enum MouseButtonState { }
    public class MouseEventArgs { }
}

namespace System.Windows.Media
{
    public class ImageSource { }
}

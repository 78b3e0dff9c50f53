// Test-only shim (see the project file): the types ObleMexCore names in its fields and signatures,
// declared only so that its types load under Mono, and the input members that MainViewModel's
// hotkeys read. None of them does anything.

namespace System.Windows
{
    public interface IInputElement { }
    public class UIElement { }
    public enum Visibility { }
}

namespace System.Windows.Input
{
    // The members MainViewModel's hotkeys read, settable so that a test can press a key.
    public class KeyEventArgs
    {
        public Key Key { get; set; }
    }

    public class Keyboard
    {
        public static IInputElement FocusedElement { get; set; }
        public static ModifierKeys Modifiers { get; set; }
    }

    public enum MouseButtonState { Released, Pressed }

    public class MouseEventArgs
    {
        public MouseButtonState XButton1 { get; set; }
        public MouseButtonState XButton2 { get; set; }
    }
}

namespace System.Windows.Media
{
    public class ImageSource { }
}

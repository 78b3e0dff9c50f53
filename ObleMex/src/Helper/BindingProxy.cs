/*
 * Holds any object in its Data dependency property; as a Freezable it can be declared as a
 * resource and pass a bound value, such as a command parameter, on to other bindings.
 */
using System.Windows;

namespace ObleMex.Helper
{
    /// <summary>
    /// 커맨드 파라미터 바인딩용
    /// </summary>
    public class BindingProxy : Freezable
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public static readonly DependencyProperty DataProperty
            = DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }
    }
}

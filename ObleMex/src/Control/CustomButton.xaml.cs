/*
 * Code-behind for a XAML-defined button. It adds dependency properties for a corner radius and for
 * background, border and foreground brushes in the mouse-over, pressed and disabled states.
 * Because they are dependency properties, styles, bindings and triggers can set them. The
 * constructor loads the XAML part through InitializeComponent.
 */
using System.Windows;
using System.Windows.Media;

namespace ObleMex.Control
{
    /// <summary>
    /// CustomButton.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomButton
    {
        /// <summary>
        /// Defaults to a zero radius on all four corners, that is, square corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
                DependencyProperty.Register(
                    nameof(CornerRadius),
                    typeof(CornerRadius),
                    typeof(CustomButton),
                    new FrameworkPropertyMetadata(new CornerRadius(0))
                );

        /// <summary>
        /// Registered without metadata, so this brush and the five below default to null until
        /// something sets them.
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundBrushProperty =
                 DependencyProperty.Register(
                     nameof(MouseOverBackgroundBrush),
                     typeof(Brush),
                     typeof(CustomButton)
                 );

        public static readonly DependencyProperty MouseOverBorderBrushProperty =
                 DependencyProperty.Register(
                     nameof(MouseOverBorderBrush),
                     typeof(Brush),
                     typeof(CustomButton)
                 );

        public static readonly DependencyProperty PressedBackgroundBrushProperty =
                 DependencyProperty.Register(
                     nameof(PressedBackgroundBrush),
                     typeof(Brush),
                     typeof(CustomButton)
                 );

        public static readonly DependencyProperty PressedBorderBrushProperty =
                 DependencyProperty.Register(
                     nameof(PressedBorderBrush),
                     typeof(Brush),
                     typeof(CustomButton)
                 );

        public static readonly DependencyProperty DisabledBackgroundBrushProperty =
                 DependencyProperty.Register(
                     nameof(DisabledBackgroundBrush),
                     typeof(Brush),
                     typeof(CustomButton)
                 );

        public static readonly DependencyProperty DisabledForegroundBrushProperty =
                 DependencyProperty.Register(
                     nameof(DisabledForegroundBrush),
                     typeof(Brush),
                     typeof(CustomButton)
                 );

        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue, so a value set by a style or
        /// binding is seen here the same way as one set in code.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Brush MouseOverBackgroundBrush
        {
            get => (Brush)GetValue(MouseOverBackgroundBrushProperty);
            set => SetValue(MouseOverBackgroundBrushProperty, value);
        }

        public Brush MouseOverBorderBrush
        {
            get => (Brush)GetValue(MouseOverBorderBrushProperty);
            set => SetValue(MouseOverBorderBrushProperty, value);
        }

        public Brush PressedBackgroundBrush
        {
            get => (Brush)GetValue(PressedBackgroundBrushProperty);
            set => SetValue(PressedBackgroundBrushProperty, value);
        }

        public Brush PressedBorderBrush
        {
            get => (Brush)GetValue(PressedBorderBrushProperty);
            set => SetValue(PressedBorderBrushProperty, value);
        }

        public Brush DisabledBackgroundBrush
        {
            get => (Brush)GetValue(DisabledBackgroundBrushProperty);
            set => SetValue(DisabledBackgroundBrushProperty, value);
        }

        public Brush DisabledForegroundBrush
        {
            get => (Brush)GetValue(DisabledForegroundBrushProperty);
            set => SetValue(DisabledForegroundBrushProperty, value);
        }

        /// <summary>
        /// InitializeComponent is generated from the XAML half of this partial class and must run
        /// before the markup-defined content exists.
        /// </summary>
        public CustomButton()
        {
            InitializeComponent();
        }
    }
}

/*
 * Shows a transient notification by playing a storyboard assembled from the InAnimation and
 * OutAnimation resources once the control loads. Setting IsPopup to true starts PopupAsync, which
 * restarts the storyboard with the out animation delayed by Duration and then sets IsPopup back to
 * false. The change callback acts only on transitions to true, so that reset is what lets the next
 * true assignment show the toast again. A mouse press stops the storyboard.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace ObleMex.Control
{
    public partial class ToastControl : UserControl
    {
        public string Message {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public TimeSpan Duration
        {
            get { return (TimeSpan)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public bool IsPopup {
            get => (bool)GetValue(IsPopupProperty);
            set => SetValue(IsPopupProperty, value);
        }

        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(ToastControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(ToastControl), new PropertyMetadata(TimeSpan.FromSeconds(3)));
        public static readonly DependencyProperty IsPopupProperty = DependencyProperty.Register("IsPopup", typeof(bool), typeof(ToastControl), new PropertyMetadata(false, OnIsPopupChanged));

        private readonly Storyboard _toastStoryboard;
        private Timeline _outTimeline;
        private const string InAnimationResourceKey = "InAnimation";
        private const string OutAnimationResourceKey = "OutAnimation";

        private static void OnIsPopupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true triggers a popup, and the returned task is not awaited.
            if (d is ToastControl toast && (bool)e.NewValue)
            {
                toast.PopupAsync();
            }
        }

        public ToastControl()
        {
            InitializeComponent();
            _toastStoryboard = new Storyboard();
            Loaded += Toast_Loaded;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Stopping the storyboard removes its animated values and dismisses the toast
            // immediately; clearing IsPopup lets the next popup request register as a change.
            _toastStoryboard.Stop();
            IsPopup = false;
            base.OnPreviewMouseDown(e);
        }

        private async Task PopupAsync()
        {
            _toastStoryboard.Stop();

            if (_outTimeline is not null)
            {
                // With the default Duration of 3 seconds, the out animation begins 3 seconds after
                // the storyboard starts. If no OutAnimation resource was found, Duration has no
                // effect.
                _outTimeline.BeginTime = Duration;
            }
            await Task.Delay(10);

            _toastStoryboard.Begin();
            IsPopup = false;
        }

        private void Toast_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once, and any resource not found is skipped; a popup requested before this runs
            // plays an empty storyboard.
            Loaded -= Toast_Loaded;
            if (TryFindResource(InAnimationResourceKey) is Timeline inTimeline)
            {
                _toastStoryboard.Children.Add(inTimeline);
            }
            if (TryFindResource(OutAnimationResourceKey) is Timeline outTimeline)
            {
                _toastStoryboard.Children.Add(outTimeline);
                _outTimeline = outTimeline;
            }

            // Children that have no target of their own animate this control.
            Storyboard.SetTarget(_toastStoryboard, this);
        }
    }
}

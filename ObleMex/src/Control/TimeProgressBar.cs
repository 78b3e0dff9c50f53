/*
 * ProgressBar whose Value is animated from 0 to 100 over RefreshInterval seconds and then held.
 * Start runs when RefreshInterval changes or BeginTrigger changes to false, and only while IsOnOFF
 * is true; turning IsOnOFF to false calls Stop, which resets Value to 0. Setting IsOnOFF to true
 * does not start the animation by itself, so a caller restarts a cycle by setting BeginTrigger to
 * true and then to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ObleMex.Control
{
    public class TimeProgressBar : ProgressBar
    {
        #region Field

        /// <summary>
        /// animation
        /// </summary>
        private DoubleAnimation _animation;

        /// <summary>
        /// stop animation
        /// </summary>
        private DoubleAnimation _stopAnimation;

        #endregion

        #region Initialization
        public TimeProgressBar()
        {

            // Zero-length placeholders; Start replaces the duration of _animation on each call,
            // and _stopAnimation keeps its zero length.
            _animation = new DoubleAnimation(0, 100, new Duration(new TimeSpan(0)));
            _stopAnimation = new DoubleAnimation(0, 0, new Duration(new TimeSpan(0)));
        }
        #endregion

        #region Private Method

        private void Stop()
        {
            // Replacing the running animation with a 0-to-0 one halts it, and the animated value
            // then holds at 0 over the local value set next.
            BeginAnimation(ValueProperty, _stopAnimation);
            Value = 0;
        }

        private void Start()
        {
            if (IsOnOFF)
            {
                // From is fixed at 0, so each start begins from empty whatever Value shows; with
                // RefreshInterval 5 the bar fills by 20 per second.
                _animation.Duration = new Duration(TimeSpan.FromSeconds(RefreshInterval));
                BeginAnimation(ValueProperty, _animation);
            }
        }

        #endregion

        #region DependencyProperty
        /// <summary>
        /// ProgressBar
        /// true  Start
        /// false End
        /// </summary>
        public bool IsOnOFF
        {
            get { return (bool)GetValue(IsOnOFFProperty); }
            set { SetValue(IsOnOFFProperty, value); }
        }

        public static readonly 
            DependencyProperty IsOnOFFProperty =
            DependencyProperty.Register("IsOnOFF", typeof(bool),
            typeof(TimeProgressBar), new PropertyMetadata(false, OnIsOnOFFChanged));

        /// <summary>
        /// time on\off
        /// </summary>
        private static void OnIsOnOFFChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                (d as TimeProgressBar)?.Stop();
            }
        }

        /// <summary>
        /// refresh time
        /// </summary>
        public int RefreshInterval
        {
            get { return (int)GetValue(RefreshIntervalProperty); }
            set { SetValue(RefreshIntervalProperty, value); }
        }

        /// <summary>
        /// The default of 5 does not raise the change callback, so the first start needs an
        /// explicit change of this value or of BeginTrigger.
        /// </summary>
        public static readonly 
            DependencyProperty RefreshIntervalProperty =
           DependencyProperty.Register("RefreshInterval", typeof(int),
           typeof(TimeProgressBar), new PropertyMetadata(5, OnRefreshIntervalChanged));


        /// <summary>
        /// time value
        /// </summary>
        private static void OnRefreshIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TimeProgressBar)?.Start();
        }

        /// <summary>
        /// animation use
        /// </summary>
        public bool BeginTrigger
        {
            get { return (bool)GetValue(BeginTriggerProperty); }
            set { SetValue(BeginTriggerProperty, value); }
        }

        public static readonly DependencyProperty BeginTriggerProperty =
           DependencyProperty.Register("BeginTrigger", typeof(bool),
           typeof(TimeProgressBar), new PropertyMetadata(OnBeginTriggerChanged));

        /// <summary>
        /// reset Timer
        /// </summary>
        private static void OnBeginTriggerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to false starts a cycle; a change to true does nothing.
            if (!(bool)e.NewValue)
            {
                (d as TimeProgressBar)?.Start();
            }
        }

        #endregion
    }
}

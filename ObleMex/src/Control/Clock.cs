/*
 * Shows a time that moves forward one minute at a time from a given start value. Setting
 * InitialTime copies it into CurrentTime and waits out the rest of that minute, judged by its
 * seconds. It then adds one minute and starts a one-minute timer whose every tick adds another
 * minute. Each new InitialTime cancels any wait still pending through a fresh cancellation token,
 * so only the latest start goes on to run the timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ObleMex.Core.Application;

namespace ObleMex.Control
{
    public class Clock : System.Windows.Controls.Control
    {
        private readonly ThreadTimer _refreshTimer;
        /// <summary>
        /// Token of the current start wait; it and the source below are always replaced together in
        /// ResetStartDelayToken.
        /// </summary>
        private System.Threading.CancellationToken _startDelayToken;
        private CancellationTokenSource _startDelayTokenSource;

        public static readonly DependencyProperty InitialTimeProperty = DependencyProperty.Register(
                nameof(InitialTime),
                typeof(DateTime?),
                typeof(Clock),
                new PropertyMetadata(new PropertyChangedCallback(OnChangeInitialTime)));

        public static readonly DependencyProperty CurrentTimeProperty = DependencyProperty.Register(
                nameof(CurrentTime),
                typeof(DateTime),
                typeof(Clock),
                new PropertyMetadata());

        public DateTime? InitialTime
        {
            get => (DateTime?)GetValue(InitialTimeProperty);
            set => SetValue(InitialTimeProperty, value);
        }

        public DateTime CurrentTime
        {
            get => (DateTime)GetValue(CurrentTimeProperty);
            private set => SetValue(CurrentTimeProperty, value);
        }

        static Clock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Clock), new FrameworkPropertyMetadata(typeof(Clock)));
        }

        public Clock()
        {
            _refreshTimer = new ThreadTimer();
            _refreshTimer.Interval = TimeSpan.FromMinutes(1d);
            _refreshTimer.Tick += RefreshTimer_Tick;
        }

        private static void OnChangeInitialTime(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Clock clock)
            {
                clock.StartClock();
            }
        }

        private async void StartClock()
        {
            // A null InitialTime leaves CurrentTime and any running timer as they are.
            if (!InitialTime.HasValue)
            {
                return;
            }

            try
            {
                // Cancels an earlier start that is still waiting, so it cannot add its minute or
                // restart the timer after this one begins.
                ResetStartDelayToken();
                _refreshTimer.Stop();
                CurrentTime = InitialTime.Value;
                // Example: InitialTime 10:15:40 waits 20 seconds, then CurrentTime becomes
                // 10:16:40 and steps by a minute on each tick; the seconds part is kept.
                await DelayBeforeStart(InitialTime.Value.Second);
                AddOneMinute();
                _refreshTimer.Start();
            }
            catch (TaskCanceledException)
            {

            }
        }

        private async Task DelayBeforeStart(int initialSecond)
        {
            try
            {
                // Second is 0 to 59, so the wait is 60 to 1 seconds; milliseconds are not counted.
                TimeSpan remainSecondTimeSpan = TimeSpan.FromMinutes(1d) - TimeSpan.FromSeconds(initialSecond);
                await Task.Delay(remainSecondTimeSpan, _startDelayToken);
            }
            catch (TaskCanceledException)
            {
                throw;
            }
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            AddOneMinute();
        }

        private void ResetStartDelayToken()
        {
            try
            {
                // The default token before the first start cannot be cancelled, so the first call
                // only creates a source.
                if (_startDelayToken.CanBeCanceled)
                {
                    _startDelayTokenSource?.Cancel();
                }
            }
            catch (AggregateException a)
            {
                // Marks every exception thrown by cancellation callbacks as handled, so replacing
                // the token still goes ahead.
                a.Handle(ex => true);
            }
            finally
            {
                _startDelayTokenSource?.Dispose();
                _startDelayTokenSource = new CancellationTokenSource();
                _startDelayToken = _startDelayTokenSource.Token;
            }
        }

        private void AddOneMinute()
        {
            CurrentTime = CurrentTime.AddMinutes(1);
        }
    }
}

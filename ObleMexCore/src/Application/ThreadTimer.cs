/*
 * Raises Tick once per Interval from an async loop until that loop's cancellation token is
 * cancelled. Start replaces the token source, cancelling any loop already running; Stop and
 * Dispose cancel the current source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ObleMex.Core.Application
{
    public class ThreadTimer : IDisposable
    {
        private bool _isDisposed;
        private CancellationToken _token;
        private CancellationTokenSource _tokenSource;

        public TimeSpan Interval { get; set; } = TimeSpan.FromSeconds(60);

        public event EventHandler Tick;

        public async void Start()
        {
            try
            {
                InitializeToken();
                // A local copy binds this loop to its own token, so a later Start ends it without
                // touching the new loop.
                var token = _token;

                while (true)
                {
                    // Interval is reread on each pass; cancellation during the delay throws
                    // TaskCanceledException, which ends the loop silently.
                    await Task.Delay(Interval, token);

                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    Tick?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        public void Stop()
        {
            try
            {
                // Before the first Start, _token is default and cannot be cancelled, so Stop does
                // nothing.
                if (_token.CanBeCanceled)
                {
                    _tokenSource?.Cancel();
                }
            }
            catch (AggregateException ex)
            {
                ex.Handle(_ => true);
            }
        }

        private void InitializeToken()
        {
            _tokenSource?.Cancel();
            _tokenSource?.Dispose();

            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Later Dispose calls return here.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                Stop();

                _tokenSource?.Dispose();
                _tokenSource = null;
            }

            _isDisposed = true;
        }
    }
}

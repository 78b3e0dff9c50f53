/*
 * Keeps a list of timer-driven polling jobs: AddPolling wraps an action in a private PollingModule
 * backed by a ThreadTimer and registers it, and RemovePolling stops, unregisters and disposes one.
 * A new module is not started; the caller sets Interval and calls Start. Each timer tick then runs
 * the module's current PollingAction.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ObleMex.Core.Application.Service.Interface;

namespace ObleMex.Core.Application.Service
{
    public class PollingService : IPollingService
    {
        public List<IPollingModule> Pollings { get; } = new List<IPollingModule>();

        /// <summary>
        /// Stops the timer before disposing it; the module is disposed even when it was not in
        /// Pollings, so it must not be used afterwards.
        /// </summary>
        public void RemovePolling(IPollingModule pollingModule)
        {
            if (pollingModule.IsPolling)
                pollingModule.Stop();

            Pollings.Remove(pollingModule);
            pollingModule.Dispose();
        }

        public IPollingModule AddPolling(Action pollingAction)
        {
            var newPollingModule = new PollingModule(pollingAction);
            Pollings.Add(newPollingModule);

            return newPollingModule;
        }
        
        private class PollingModule : IPollingModule
        {
            private readonly ThreadTimer _pollingTimer = new ThreadTimer();
            private bool _isDisposed;

            public bool IsPolling { get; private set; }

            public TimeSpan Interval
            {
                get => _pollingTimer.Interval;
                set => _pollingTimer.Interval = value;
            }

            public Action PollingAction { get; set; }

            public PollingModule(Action pollingAction)
            {
                _pollingTimer.Tick += PollingTimer_Tick;
                PollingAction = pollingAction;
            }

            private void PollingTimer_Tick(object sender, EventArgs e)
            {
                // PollingAction can be replaced or cleared at any time; a null action makes the
                // tick do nothing.
                PollingAction?.Invoke();
            }

            public void Start()
            {
                _pollingTimer.Start();
                IsPolling = true;
            }

            public void Stop()
            {
                _pollingTimer.Stop();
                IsPolling = false;
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The _isDisposed flag makes a second Dispose call do nothing, for example a caller's
            /// own Dispose after RemovePolling.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (_isDisposed)
                    return;

                if (disposing)
                    _pollingTimer?.Dispose();

                _isDisposed = true;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.Tests.Core
{
    /// <summary>
    /// Keeps the screens asked for instead of opening them.
    /// </summary>
    internal sealed class NavigationRecorder : INavigationService
    {
        public List<(ViewModelType Type, object[] Parameters)> Opened { get; } = new();
        public int Removed { get; set; }

        /// <summary>
        /// A modal screen's part: what the user does there before NavigateTo returns.
        /// </summary>
        public Action<ViewModelType, object[]> Modal { get; set; }

        public ManagerViewModelBase PageContainerViewModel { get; set; }
        public void Remove() => Removed++;
        public void SingleViewsClear() { }
        public void Remove(ManagerViewModelBase dataContext) => Removed++;
        public void NavigateTo(ViewModelType type) => NavigateTo(type, new object[0]);

        public void NavigateTo(ViewModelType type, params object[] parameters)
        {
            Opened.Add((type, parameters));
            Modal?.Invoke(type, parameters);
        }
    }

    internal sealed class SoundRecorder : ISoundService
    {
        public void PlayNewOrderSound() { }
        public void PlayMcashSound() { }
    }

    /// <summary>
    /// Runs a command as the view does and waits for the async void work it starts (the view
    /// models' commands start their calls without returning a task).
    /// </summary>
    internal sealed class Ui : SynchronizationContext
    {
        private int _running;
        private readonly TaskCompletionSource<bool> _done = new();
        private Exception _error;

        public static async Task Run(Action action)
        {
            var ui = new Ui();
            var previous = Current;
            SetSynchronizationContext(ui);
            ui.OperationStarted();
            try
            {
                action();
            }
            finally
            {
                SetSynchronizationContext(previous);
                ui.OperationCompleted();
            }
            if (await Task.WhenAny(ui._done.Task, Task.Delay(10000)) != ui._done.Task)
            {
                throw new TimeoutException("The command's work did not finish.");
            }
            if (ui._error != null) throw ui._error;
        }

        /// <summary>
        /// Waits for work a screen starts without handing back (SetParameters loading its data).
        /// </summary>
        public static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 400 && !condition(); i++) await Task.Delay(25);
        }

        public override void OperationStarted() => Interlocked.Increment(ref _running);

        public override void OperationCompleted()
        {
            if (Interlocked.Decrement(ref _running) == 0) _done.TrySetResult(true);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            OperationStarted();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                SetSynchronizationContext(this);
                try { d(state); }
                catch (Exception ex) { _error ??= ex; }
                finally { OperationCompleted(); }
            });
        }
    }
}

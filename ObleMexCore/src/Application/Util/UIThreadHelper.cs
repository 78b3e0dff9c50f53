using System;
using System.Windows;
using System.Windows.Threading;

namespace ObleMex.Core.Application.Util
{
    /// <summary>
    /// 메인 스레드 핼퍼
    /// 백그라운드에서 수행하던 작업결과를 Refresh 할 때 사용한다.
    /// </summary>
    public static class UIThreadHelper
    {
        #region [Property]

        /// <summary>
        /// Set once by Initialize; while it is null every helper here runs the delegate inline on
        /// the calling thread.
        /// </summary>
        public static Dispatcher UIDispatcher { get; private set; }

        #endregion

        #region [Method]

        /// <summary>
        /// 햄수 초기화. 현재 스레드의 dispatcher 를 UI dispatcher 로 저장한다.
        /// </summary>
        public static void Initialize() => UIDispatcher = Dispatcher.CurrentDispatcher;

        // UI 쓰레드 상에서 수행
        public static void RunOnUIThread(Action action)
        {
            // Before Initialize runs, actions execute on whatever thread calls, so background
            // callers touch UI objects directly.
            if (UIDispatcher == null)
            {
                // No dispatcher has been initialized, so run the action directly.
                action();
            }
            else
            {
                // On the UI thread the action runs synchronously, before this method returns.
                if (UIDispatcher.CheckAccess())
                {
                    // If we are on the UI thread, then just call the action.
                    action();
                }
                else
                {
                    // If not, then invoke the action on UI thread.
                    UIDispatcher.BeginInvoke(action);
                }
            }
        }

        /// <summary>
        /// Calls a delegate on dispatcher's thread if the caller is on a different thread.
        /// </summary>
        /// <param name="dispatcher">Dispatcher to test.</param>
        /// <param name="callback">The delegate to invoke.</param>
        /// <returns>Result of the invoked callback function.</returns>
        public static TResult CheckInvoke<TResult>(this Dispatcher dispatcher, Func<TResult> callback)
        {
            // A null dispatcher or a call already on its thread runs the callback inline;
            // otherwise the caller blocks until the dispatcher thread finishes it.
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return callback();
            }
            else
            {
                // Invoke is synchronous, so calling this from a thread the UI thread is waiting on
                // will deadlock.
                return dispatcher.Invoke(callback);
            }
        }

        /// <summary>
        /// Calls a delegate on dispatcher's thread if the caller is on a different thread.
        /// </summary>
        /// <param name="dispatcher">Dispatcher to test.</param>
        /// <param name="callback">The delegate to invoke.</param>
        public static void CheckInvoke(this Dispatcher dispatcher, Action callback)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                callback();
            }
            else
            {
                // Unlike RunOnUIThread, this blocks until the callback has run, and exceptions
                // from the callback reach the caller.
                dispatcher.Invoke(callback);
            }
        }

        #endregion
    }
}

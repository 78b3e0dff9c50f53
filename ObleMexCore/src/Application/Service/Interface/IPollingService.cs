/*
 * A polling module holds an interval and an action, exposes Start, Stop, IsPolling and Dispose.
 * The service creates modules from actions with AddPolling, lists them in Pollings and removes
 * them.
 */
using System;
using System.Collections.Generic;
using ObleMex.Core.Application.Service;

namespace ObleMex.Core.Application.Service.Interface
{
    public interface IPollingModule : IDisposable
    {
        public bool IsPolling { get; }

        public TimeSpan Interval { get; set; }

        public Action PollingAction { get; set; }

        void Stop();

        void Start();
    }

    public interface IPollingService
    {
        List<IPollingModule> Pollings { get; }

        IPollingModule AddPolling(Action pollingAction);

        void RemovePolling(IPollingModule pollingModule);
    }
}

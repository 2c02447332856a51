/*
 * Disposable poller contract: start, stop, and report whether polling is active.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Poller
{
    public interface ICommsStatusPoller : IDisposable
    {
        bool IsPolling { get; }

        void Start();

        void Stop();
    }
}

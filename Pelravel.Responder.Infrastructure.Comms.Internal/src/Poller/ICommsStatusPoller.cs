/*
 * Contract for a disposable poller that can be started, stopped and asked whether it is polling.
 */
namespace Pelravel.Responder.Infrastructure.Comms.Internal.Poller;

public interface ICommsStatusPoller : IDisposable
{
    bool IsPolling { get; }
    void Start();
    void Stop();
}

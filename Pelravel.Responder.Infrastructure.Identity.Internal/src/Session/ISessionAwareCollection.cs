/*
 * Broadcasts a synchronous or asynchronous callback to every session-aware component.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Session;

public interface ISessionAwareCollection
{
    Task NotifyAllAsync(Func<ISessionAware, Task> action);
    void NotifyAll(Action<ISessionAware> action);
}

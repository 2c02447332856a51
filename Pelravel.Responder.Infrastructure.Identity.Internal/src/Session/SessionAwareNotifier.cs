/*
 * Turns each session lifecycle event into a call on every session-aware component, through a
 * collection resolved lazily. The caller decides the order of events. Most calls map one event to
 * one callback. Each unload event first calls the synchronous hook on all components, then starts
 * the asynchronous one on all of them.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Session;

public class SessionAwareNotifier : ISessionAwareNotifier
{
    /// <summary>
    /// The collection is not built until the first notification is sent.
    /// </summary>
    private readonly Lazy<ISessionAwareCollection> _lazyCollection;

    public SessionAwareNotifier(Lazy<ISessionAwareCollection> lazyCollection)
    {
        _lazyCollection = lazyCollection;
    }

    private ISessionAwareCollection Collection => _lazyCollection.Value;

    public void NotifySessionStarting() => Notify(x => x.SessionStarting());
    public Task NotifyLoadIdentityAsync() => NotifyAsync(x => x.LoadIdentityAsync());
    public Task NotifyLoadCoreAsync() => NotifyAsync(x => x.LoadCoreAsync());
    public Task NotifyLoadAsync() => NotifyAsync(x => x.LoadAsync());
    /// <summary>
    /// Passes the caller's token to every component; the other calls have no token.
    /// </summary>
    public Task NotifyLoadProvisioningAwareAsync(CancellationToken token) => NotifyAsync(x => x.LoadProvisioningAwareAsync(token));
    public void NotifyLoadingComplete() => Notify(x => x.LoadingComplete());
    public void NotifySessionStarted() => Notify(x => x.SessionStarted());
    public void NotifySessionEnding() => Notify(x => x.SessionEnding());
    public Task NotifyUnloadIdentityAsync() { 
        // The synchronous unload runs on every component before any asynchronous unload is
        // started.
        Notify(x => x.UnloadIdentity());
        return NotifyAsync(x => x.UnloadIdentityAsync());
    }
    public Task NotifyUnloadCoreAsync() {
        Notify(x => x.UnloadCore());
        return NotifyAsync(x => x.UnloadCoreAsync());
    }
    public Task NotifyUnloadAsync() {
        Notify(x => x.Unload());
        return NotifyAsync(x => x.UnloadAsync());
    }
    public void NotifySessionEnded() => Notify(x => x.SessionEnded());
    public Task NotifyLoggingOut() => NotifyAsync(x => x.LoggingOutAsync());

    private Task NotifyAsync(Func<ISessionAware, Task> action) => Collection.NotifyAllAsync(action);
    private void Notify(Action<ISessionAware> action) => Collection.NotifyAll(action);
}

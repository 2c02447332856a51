/*
 * Combines the injected session-aware components with those added to the register at runtime and
 * passes each callback to all of them. The combined list is rebuilt on every call, so components
 * registered later still receive later notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Session;

public class SessionAwareCollection : ISessionAwareCollection
{
    private readonly IEnumerable<ISessionAware> _sessionAwareComponents;
    private readonly ISessionAwareRegister _register;

    public SessionAwareCollection(IEnumerable<ISessionAware> sessionAwareComponents, ISessionAwareRegister register)
    {
        _sessionAwareComponents = sessionAwareComponents;
        _register = register;
    }

    /// <summary>
    /// Union drops duplicates, so a component that is both injected and registered is notified
    /// once.
    /// </summary>
    private IEnumerable<ISessionAware> Components => _sessionAwareComponents.Union(_register.Register);

    /// <summary>
    /// Select starts each component's task as WhenAll enumerates them, so they run concurrently. A
    /// component that throws synchronously stops the components after it from being started.
    /// </summary>
    public Task NotifyAllAsync(Func<ISessionAware, Task> action) => Task.WhenAll(Components.Select(action));
    public void NotifyAll(Action<ISessionAware> action) => Components.ForEach(action);
}

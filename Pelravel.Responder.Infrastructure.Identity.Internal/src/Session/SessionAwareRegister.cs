/*
 * A thread-safe list of session-aware components added at runtime. Readers get a copy, so they can
 * enumerate it without holding the lock.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Session;

public class SessionAwareRegister : ISessionAwareRegister
{
    private readonly object _lock = new();
    private readonly List<ISessionAware> _register = new();

    public IReadOnlyCollection<ISessionAware> Register {
        get
        {
            lock (_lock)
            {
                // The copy is taken under the lock, so it is unaffected by later Add calls. The
                // list itself allows duplicates.
                return _register.ToImmutableList();
            }
        }
    }

    public void Add(ISessionAware sessionAware)
    {
        lock (_lock)
        {
            _register.Add(sessionAware);
        }
    }
}

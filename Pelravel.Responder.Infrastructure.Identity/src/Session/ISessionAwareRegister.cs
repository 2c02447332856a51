/*
 * Collects ISessionAware participants through Add and exposes them as a read-only collection.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Identity.Session
{
    public interface ISessionAwareRegister
    {
        IReadOnlyCollection<ISessionAware> Register { get; }
        void Add(ISessionAware sessionAware);
    }
}

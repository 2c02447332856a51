using Pelravel.Responder.Infrastructure.Identity.User;
using System;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.User;

/// <summary>
/// Delays creating the real identity source until User or LastOnlineAuthTime is first read; each
/// read is forwarded to that source.
/// </summary>
public class LazyIdentitySource : IIdentitySource
{
    private readonly Lazy<IIdentitySource> _identitySource;

    public LazyIdentitySource(Lazy<IIdentitySource> identitySource)
    {
        _identitySource = identitySource;
    }

    public IUser User => _identitySource.Value.User;
    public DateTimeOffset LastOnlineAuthTime => _identitySource.Value.LastOnlineAuthTime;
}

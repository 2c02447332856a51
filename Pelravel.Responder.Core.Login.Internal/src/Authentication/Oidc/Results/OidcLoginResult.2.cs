using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;

public class OidcLoginResult : OidcResult, IOidcLoginResult {
    /// <summary>
    /// User's authentication time
    /// </summary>
    public DateTimeOffset AuthenticationTime { get; set; }

    /// <summary>
    /// User
    /// </summary>
    public IUser User { get; set; }

    /// <summary>
    /// Gets the user callback
    /// </summary>
    public Func<CancellationToken, Task<IUser>> RequestUserCallback { get; set; }
}

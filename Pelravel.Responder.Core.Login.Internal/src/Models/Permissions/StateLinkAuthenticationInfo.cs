/*
 * Plain holder of the state link authentication type and the interface it applies to, set once at
 * initialization.
 */
using Pelravel.Responder.Core.Configuration.Models.Permissions;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class StateLinkAuthenticationInfo : IStateLinkAuthenticationInfo
{
    public StateLinkAuthenticationType Type { get; init; }
    public string? InterfaceName { get; init; }
}

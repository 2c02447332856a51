using Pelravel.Responder.Core.Configuration.Models.Permissions;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class StateLinkAuthenticationInfo : IStateLinkAuthenticationInfo
{
    public StateLinkAuthenticationType Type { get; init; }
    public string? InterfaceName { get; init; }
}

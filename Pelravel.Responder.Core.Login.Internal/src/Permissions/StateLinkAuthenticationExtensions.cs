/*
 * Converts a gateway query permission into StateLinkAuthenticationInfo. The interface name is
 * copied across, and the gateway's state auth type is mapped onto the internal
 * StateLinkAuthenticationType enum.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;

namespace Pelravel.Responder.Core.Login.Internal.Permissions;

internal static class StateLinkAuthenticationExtensions
{
    public static StateLinkAuthenticationInfo ToStateLinkAuthenticationInfo(this QueryPermission queryPermission)
    {
        return new StateLinkAuthenticationInfo()
        {
            InterfaceName = queryPermission.Interface,
            Type = queryPermission.StateAuth.AuthType.ToStateLinkAuthenticationType()
        };
    }

    public static StateLinkAuthenticationType ToStateLinkAuthenticationType(this StateAuthAuthType? authType)
    {
        // A missing auth type and NotAllowed both map to NotRequired. Any enum value not listed
        // throws ArgumentOutOfRangeException instead of falling back to a default.
        return authType switch
        {
            null => StateLinkAuthenticationType.NotRequired,
            StateAuthAuthType.NotAllowed => StateLinkAuthenticationType.NotRequired,
            StateAuthAuthType.UserName => StateLinkAuthenticationType.Username,
            StateAuthAuthType.UserNameAndPassword => StateLinkAuthenticationType.UsernameAndPassword,
            _ => throw new ArgumentOutOfRangeException(nameof(authType), authType, null)
        };
    }
}

/*
 * Sign-in method and interface name for state-link access; the Type enum defaults to None.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Permissions;

public enum StateLinkAuthenticationType {
    None,
    Password,
    PinAndToken,
}

public interface IStateLinkAuthenticationInfo {
    StateLinkAuthenticationType Type { get; }
    string InterfaceName { get; }
}

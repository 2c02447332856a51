/*
 * Authorisation states; None is the first member, so it is the default value.
 */
namespace Pelravel.Responder.Core.Login.Permissions;

public enum AuthorisationType
{
    None,
    Required,
    Attempted,
}

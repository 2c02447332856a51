/*
 * Why an online sign-in is run: first login, re-authentication, or forgotten PIN.
 */
namespace Pelravel.Responder.Core.Login.Internal.Authentication;

public enum OnlineAuthenticateType
{
    Authenticate,
    Reauthenticate,
    ForgottenPin
}

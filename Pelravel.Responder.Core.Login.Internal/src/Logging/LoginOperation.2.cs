/*
 * Kinds of login-related operation, from login and unlock to agency changes.
 */
namespace Pelravel.Responder.Core.Login.Internal.Logging;

public enum LoginOperation
{
    LogIn,
    Unlock,
    LogOut,
    ReAuthenticate,
    Provisioning,
    ChangingAgency,
    RetryLogInChangingAgency
}

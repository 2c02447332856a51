/*
 * Enumerates each login state the login manager can report, settled or in progress.
 */
namespace Pelravel.Responder.Core.Login.Login;

public enum LoginState
{
    LoggedOutPinUnavailable,
    LoggedOutPinAvailable,
    LoggedIn,
    Locked,
    LoggingIn,
    Unlocking,
    Reauthenticating,
    LoggingOut,
    SwitchingUser,
    UserProvisioning,
    Updating,
    ChangingAgency,
}

/*
 * Boolean helpers that sort LoginState values into overlapping groups for callers that branch on
 * session status.
 */
namespace Pelravel.Responder.Core.Login.Login;

public static class LoginStateExtensions
{
    public static bool IsLoggedOut(this LoginState state)
    {
        return state is LoginState.LoggedOutPinAvailable or LoginState.LoggedOutPinUnavailable or LoginState.Updating;
    }

    public static bool IsLoggedIn(this LoginState state)
    {
        // Anything not logged out, apart from RestartRequired, is logged in, so transitional
        // states such as LoggingIn or ChangingAgency return true.
        return !state.IsLoggedOut() && state is not LoginState.RestartRequired;
    }

    public static bool IsFullyLoggedIn(this LoginState state)
    {
        return state is LoginState.LoggedIn or LoginState.Reauthenticating;
    }

    public static bool IsInSession(this LoginState state)
    {
        // Covers the fully logged in states plus the two lock states.
        return state is LoginState.Unlocking or LoginState.Locked
            or LoginState.LoggedIn or LoginState.Reauthenticating;
    }

    public static bool IsLocked(this LoginState state)
    {
        return state is LoginState.Locked or LoginState.Unlocking;
    }
}

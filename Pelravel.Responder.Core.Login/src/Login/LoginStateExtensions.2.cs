/*
 * Groups login states into overlapping categories by pattern matching, so callers test a category
 * instead of listing states.
 */
namespace Pelravel.Responder.Core.Login.Login;

public static class LoginStateExtensions
{
    public static bool IsLoggedOut(this LoginState state) =>
        state is LoginState.LoggedOutPinAvailable
            or LoginState.LoggedOutPinUnavailable
            or LoginState.Updating;

    /// <summary>
    /// Any state not counted as logged out is logged in, including Locked and in-progress states
    /// such as LoggingOut.
    /// </summary>
    public static bool IsLoggedIn(this LoginState state) => !IsLoggedOut(state);

    public static bool IsFullyLoggedIn(this LoginState state) =>
        state is LoginState.LoggedIn
            or LoginState.Reauthenticating;

    public static bool IsInSession(this LoginState state) =>
        state is LoginState.LoggedIn
            or LoginState.Locked
            or LoginState.Unlocking
            or LoginState.Reauthenticating;

    public static bool IsLocked(this LoginState state) => state is LoginState.Locked or LoginState.Unlocking;
}

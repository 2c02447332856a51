namespace Pelravel.Responder.Core.Login.Login;

public class LoginStateEventArgs : EventArgs
{
    // The new login state after the event has been raised.
    public LoginState State { get; init; }

    // If the login manager raised the immediate state change to LoggedOutPinUnavailable or SwitchingUser
    // from affecting a change of agency, this parameter will be non null.
    public AgencySwitchInfo AgencySwitchInfo { get; init; }
}

/*
 * States that the single app user moves through: logged out with or without a PIN, then signing
 * in, provisioning, locking and unlocking, and finally logging out, updating or needing a restart.
 * ILoginManager exposes the current value and raises StateChanged with it, and
 * LoginStateExtensions sorts the values into overlapping groups.
 */
namespace Pelravel.Responder.Core.Login.Login
{
    /// <summary>
    /// Values are numbered from zero in declaration order, and the grouping helpers match by name.
    /// A newly added value counts as logged in unless it is also added to IsLoggedOut. Updating
    /// counts as logged out, and RestartRequired counts as neither logged in nor logged out.
    /// LoggingIn, LoggingOut, SwitchingUser, UserProvisioning and ChangingAgency count as logged in
    /// but not fully logged in or in session. Locked and Unlocking are the only locked states, and
    /// they still count as in session.
    /// </summary>
    public enum LoginState
    {
        /// <summary>
        /// Not logged in, nobody has logged in before or the PIN has been reset.
        /// </summary>
        LoggedOutPinUnavailable,

        /// <summary>
        /// There is a user who logged in that has a PIN ready for offline login, or that
        /// previously logged in online on this device. Due to the fact the application
        /// can only be open for one user at a time, this means we have a user
        /// who has logged out and PIN login should be available.
        /// </summary>
        LoggedOutPinAvailable,

        /// <summary>
        /// There is a user who is logged in, they may be locked due to inactivity, but
        /// this is not included in the state.
        /// </summary>
        LoggedIn,

        /// <summary>
        /// App is mostly logged in, but the lock screen is displayed due to inactivity
        /// timeout or the user manually locked the app.
        /// </summary>
        Locked,

        /// <summary>
        /// The app has logged in from an initial logout state, but is not yet finished
        /// setting up, i.e. performing unlock or restoring the agserver after Id exchange.
        /// </summary>
        LoggingIn,

        /// <summary>
        /// App is being unlocked using PIN authentication.
        /// </summary>
        Unlocking,

        /// <summary>
        /// Whilst a user is logged in, they have re-authenticated because their token
        /// has expired.
        /// </summary>
        Reauthenticating,

        /// <summary>
        /// Whilst a user is logged in, they have performed an online logout. We do not
        /// advertise this distinction in the state, but we still track it for convenience.
        /// </summary>
        LoggingOut,

        /// <summary>
        /// The app has fully booted, and knows that it must switch user before doing
        /// any provisioning.
        /// </summary>
        SwitchingUser,

        /// <summary>
        /// The app is in the middle of provisioning a user, after either logging in
        /// or switching user.
        /// </summary>
        UserProvisioning,

        /// <summary>
        /// Launch app to update Android app.
        /// </summary>
        Updating,

        /// <summary>
        /// Switch agency to the specified agency once offline.
        /// </summary>
        ChangingAgency,

        /// <summary>
        /// Requires the app to be restarted. This state and transition to Logged Out can only be
        /// initiated via <see cref="ILoginManager.LogoutAsync"/>. Any active online login attempt is cancelled
        /// and the result of the login attempt is returned as a failure with the
        /// error <see cref="LogoutErrorType.Local"/>. Any active local login attempt is not cancelled but
        /// its result is ignored and a failure is returned from <see cref="ILoginManager.LogoutAsync"/> instead.
        /// </summary>
        RestartRequired
    }
}

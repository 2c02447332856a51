/*
 * Declaration order matters, because LogoutResult.Prioritize keeps the result with the later
 * value.
 */
namespace Pelravel.Responder.Core.Login.Logout
{
    public enum LogoutErrorType
    {
        /// <summary>
        /// None comes first, so any failure outranks success, and SwitchingUser, being last,
        /// outranks every other failure.
        /// </summary>
        None,
        // StopReplication cancelled by user
        OnlineCancelled,

        // Backend comms error encountered
        OnlineConnectivity,

        // StopReplication encountered an internal error
        OnlineOther,

        // Local logout encountered an internal error
        Local,

        // Failure during SwitchUser
        SwitchingUser
    }
}

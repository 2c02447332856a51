/*
 * Declaration order matters: LogoutResult.Prioritize keeps whichever result has the later value.
 */
namespace Pelravel.Responder.Core.Login.Logout;

public enum LogoutErrorType
{
    None,
    OnlineCancelled,
    OnlineConnectivity,
    OnlineOther,
    Local
}

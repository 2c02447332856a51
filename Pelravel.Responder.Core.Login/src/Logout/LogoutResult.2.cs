/*
 * Wraps a logout error type; Success is one shared instance and other results come from the
 * Failure factories.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Logout;

public class LogoutResult
{
    public static readonly LogoutResult Success = new(LogoutErrorType.None);
    private LogoutResult(LogoutErrorType error) => Error = error;

    public LogoutErrorType Error { get; }
    public bool IsUnexpectedError =>
        Error switch
        {
            LogoutErrorType.Local or LogoutErrorType.OnlineOther => true,
            _ => false
        };

    public static LogoutResult Failure(LogoutErrorType error) =>
        new(error);

    /// <summary>
    /// The no-internet test runs before the cancellation case, so it wins when both match; a null
    /// or other exception gives OnlineOther.
    /// </summary>
    public static LogoutResult Failure(Exception ex) =>
        ex switch
        {
            { } when ex.IsNoInternetException() => Failure(LogoutErrorType.OnlineConnectivity),
            OperationCanceledException _ => Failure(LogoutErrorType.OnlineCancelled),
            _ => Failure(LogoutErrorType.OnlineOther)
        };

    /// <summary>
    /// Keeps the higher enum value, so Local beats OnlineCancelled; on a tie or any null, two is
    /// returned.
    /// </summary>
    public static LogoutResult Prioritize(LogoutResult one, LogoutResult two) =>
        one?.Error > two?.Error ? one : two;
}

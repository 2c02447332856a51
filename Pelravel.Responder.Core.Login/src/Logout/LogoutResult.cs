/*
 * Holds one logout outcome as a single error kind, with a shared Success instance and factories
 * that map exceptions to error kinds.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Logout
{
    public class LogoutResult
    {
        public static readonly LogoutResult Success = new LogoutResult(LogoutErrorType.None);

        private LogoutResult(LogoutErrorType error)
        {
            Error = error;
        }

        public LogoutErrorType Error { get; }

        /// <summary>
        /// Only OnlineOther and Local count as unexpected, so cancellation and connectivity
        /// failures are not.
        /// </summary>
        public bool IsUnexpectedError => Error switch
        {
            LogoutErrorType.OnlineOther or LogoutErrorType.Local => true,
            _ => false,
        };

        public static LogoutResult Failure(LogoutErrorType error)
        {
            return new LogoutResult(error);
        }

        public static LogoutResult Failure(Exception ex)
        {
            // A no-internet exception gives OnlineConnectivity and a cancellation gives
            // OnlineCancelled. Anything else, including null, falls through to OnlineOther.
            return ex switch
            {
                not null when ex.IsNoInternetException() => LogoutResult.Failure(LogoutErrorType.OnlineConnectivity),
                OperationCanceledException => LogoutResult.Failure(LogoutErrorType.OnlineCancelled),
                _ => LogoutResult.Failure(LogoutErrorType.OnlineOther),
            };
        }

        public static LogoutResult Prioritize(LogoutResult one, LogoutResult two)
        {
            // Compares by LogoutErrorType declaration order, so Local (4) beats OnlineOther (3).
            // If either argument is null, the lifted comparison is false and two is returned, and
            // equal errors also return two.
            return one?.Error > two?.Error ? one : two;
        }
    }
}

/*
 * Extension helpers over ISessionService that either merge a caller token with the session token
 * or postpone an action. The DateTime and DateTimeOffset overloads reduce to the TimeSpan one,
 * which passes the private Delay wrapper to RunInSessionAsync, so the wait runs inside the session
 * under the session's token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Identity.Session;

public static class ISessionServiceExtensions
{
    public static void FireAndForgetInSession(this ISessionService sessionService, Func<CancellationToken, Task> func,
        CancellationToken token, bool runInCurrentContext = true)
    {
        sessionService.FireAndForgetInSession(async sessionToken =>
        {
            // The linked token is cancelled when either the caller token or the session token is,
            // and the source is disposed only after func's task completes.
            using var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(token, sessionToken);
            await func(linkedSource.Token);
        }, runInCurrentContext);
    }

    public static Task RunInSession(this ISessionService sessionService, TimeSpan delay, Func<CancellationToken, Task> action,
        bool runInCurrentContext = true)
    {
        return sessionService.RunInSessionAsync(
            token=>Delay(delay, action, token),
            runInCurrentContext);
    }

    public static Task RunInSession(this ISessionService sessionService, DateTime timestamp, Func<CancellationToken, Task> action,
        bool runInCurrentContext = true)
    {
        // The offset is fixed at call time, measured from local DateTime.Now: a timestamp 5 s
        // ahead gives a 5 s wait.
        return RunInSession(sessionService, timestamp - DateTime.Now, action, runInCurrentContext);
    }

    public static Task RunInSession(this ISessionService sessionService, DateTimeOffset timestamp, 
        Func<CancellationToken, Task> action, bool runInCurrentContext = true)
    {
        return RunInSession(sessionService, timestamp - DateTimeOffset.Now, action, runInCurrentContext);
    }

    private static async Task Delay(TimeSpan delay, Func<CancellationToken, Task> action, CancellationToken cancellationToken)
    {
        // When IsPositive() is false the action runs at once; after a wait, the extra check
        // catches a cancellation that lands as the delay ends.
        if (delay.IsPositive())
        {
            await Task.Delay(delay, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
        }
        await action(cancellationToken);
    }
}

/*
 * Starts and ends a session and runs actions in it, either awaited with or without a result or
 * fire-and-forget; each action gets a CancellationToken, and runInCurrentContext defaults to true.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Identity.Session;

public interface ISessionService
{
    Task StartSessionAsync();
    Task EndSessionAsync();

    Task RunInSessionAsync(Func<CancellationToken, Task> action, bool runInCurrentContext = true);

    Task<T> RunInSessionAsync<T>(Func<CancellationToken, Task<T>> action, bool runInCurrentContext = true);

    void FireAndForgetInSession(Func<CancellationToken, Task> func, bool runInCurrentContext = true);
}

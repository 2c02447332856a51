/*
 * Tests the identity part's session services on a provider built per test instance, with one
 * listener registered as ISessionAware. The user session must be started before work runs in it,
 * and it can be ended only once it has started. Ending it cancels running work and waits for that
 * work to finish. Session-aware components, whether registered in the container or added later,
 * hear a fixed sequence of calls.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Xunit;

namespace Pelravel.Responder.Tests.Identity;

/// <summary>
/// xUnit creates a new instance for each test and calls DisposeAsync after it, so every test gets
/// its own provider and listener.
/// </summary>
public sealed class SessionTests : IAsyncDisposable
{
    private readonly Listener _registered = new();
    private readonly ServiceProvider _services;

    public SessionTests()
    {
        _services = new ServiceCollection()
            .AddLogging()
            .AddIdentityInfrastructureComponents()
            .AddSingleton<ISessionAware>(_registered)
            .BuildServiceProvider();
    }

    public ValueTask DisposeAsync() => _services.DisposeAsync();

    private IUserSessionService UserSession => _services.GetRequiredService<IUserSessionService>();

    [Fact]
    public async Task Session_RunsWorkOnlyWhileStarted()
    {
        // Before StartSessionAsync, both running work and ending the session throw
        // InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => UserSession.RunInSessionAsync(_ => Task.FromResult(1)));
        await Assert.ThrowsAsync<InvalidOperationException>(() => UserSession.EndSessionAsync());

        await UserSession.StartSessionAsync();
        await Assert.ThrowsAsync<InvalidOperationException>(() => UserSession.StartSessionAsync());
        Assert.Equal(42, await UserSession.RunInSessionAsync(_ => Task.FromResult(42)));
        // The global session is separate: it was never started, so work run in it still throws
        // while the user session is active.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            _services.GetRequiredService<IGlobalSessionService>().RunInSessionAsync(_ => Task.FromResult(1)));

        await UserSession.EndSessionAsync();
        await Assert.ThrowsAsync<InvalidOperationException>(() => UserSession.RunInSessionAsync(_ => Task.FromResult(1)));
    }

    [Fact]
    public async Task EndSession_CancelsRunningWorkAndWaitsForIt()
    {
        await UserSession.StartSessionAsync();
        // RunContinuationsAsynchronously keeps SetResult from running the test's awaiting code
        // inline inside the work delegate.
        var running = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        var finished = false;
        var work = UserSession.RunInSessionAsync(async token =>
        {
            running.SetResult();
            try
            {
                await Task.Delay(Timeout.Infinite, token);
            }
            finally
            {
                // Because of the uncancellable delay in finally, finished turns true only 50 ms
                // after cancellation. Asserting it right after EndSessionAsync therefore shows
                // that ending the session waits for the work to finish rather than only cancelling
                // it.
                await Task.Delay(50, CancellationToken.None);
                finished = true;
            }
        }, runInCurrentContext: false);
        await running.Task;

        await UserSession.EndSessionAsync();

        Assert.True(finished);
        // ThrowsAnyAsync also accepts derived types such as TaskCanceledException, which
        // Task.Delay throws on cancellation.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => work);
    }

    [Fact]
    public async Task SessionAwareComponents_HearTheSessionStartAndEnd()
    {
        var added = new Listener();
        _services.GetRequiredService<ISessionAwareRegister>().Add(added);

        await UserSession.StartSessionAsync();
        // Unloading between start and end makes a listener record Unload and then UnloadAsync, and
        // both the container-registered listener and the added one must hear the same four calls
        // in order.
        await _services.GetRequiredService<ISessionAwareNotifier>().NotifyUnloadAsync();
        await UserSession.EndSessionAsync();

        foreach (var listener in new[] { _registered, added })
            Assert.Equal(new[] { "SessionStarting", "Unload", "UnloadAsync", "SessionEnding" }, listener.Heard);
    }

    [Fact]
    public void IdentitySource_ReachesTheHandedInSourceOnlyWhenRead()
    {
        var created = 0;
        var signedIn = new DateTimeOffset(2024, 5, 1, 8, 0, 0, TimeSpan.Zero);
        using var services = new ServiceCollection()
            .AddLogging()
            .AddIdentityInfrastructureComponents()
            .AddSingleton(_ => new Lazy<IIdentitySource>(() =>
            {
                created++;
                return new Source(signedIn);
            }))
            .BuildServiceProvider();

        // Resolving IIdentitySource does not run the Lazy factory; only reading a property does,
        // and the second read reuses the created source, so the count stays at 1.
        var identity = services.GetRequiredService<IIdentitySource>();
        Assert.Equal(0, created);

        Assert.Equal(signedIn, identity.LastOnlineAuthTime);
        Assert.Equal(signedIn, identity.LastOnlineAuthTime);
        Assert.Equal(1, created);
    }

    private sealed class Listener : ISessionAware
    {
        public List<string> Heard { get; } = new();
        public void SessionStarting() => Heard.Add(nameof(SessionStarting));
        public void Unload() => Heard.Add(nameof(Unload));
        public Task UnloadAsync()
        {
            Heard.Add(nameof(UnloadAsync));
            return Task.CompletedTask;
        }
        public void SessionEnding() => Heard.Add(nameof(SessionEnding));
    }

    /// <summary>
    /// Only LastOnlineAuthTime is read; User returns null and is never used here.
    /// </summary>
    private sealed record Source(DateTimeOffset LastOnlineAuthTime) : IIdentitySource
    {
        public IUser User => null!;
    }
}

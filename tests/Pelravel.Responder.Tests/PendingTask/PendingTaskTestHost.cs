/*
 * Builds a service provider with the system, identity and pending-task registrations, and replaces
 * the comms status and network info with one switch object that the test drives. Tests get runners
 * from the registered factory, call StartSessionAsync before they expect session-bound work, and
 * dispose the host, which ends the session only if one was started and then disposes the provider.
 * ScriptedTask is a BasePendingTask that throws an IOException for a set number of runs, returns
 * permanent success at once, or waits until cancelled. It records when each run starts and lets a
 * test await a given state.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Tests.PendingTask;

/// <summary>
/// The pending-task part as the host registers it, with the identity and system parts it needs.
/// The comms status and the network, which the comms part hands in, are replaced by a switch.
/// </summary>
internal sealed class PendingTaskTestHost : IAsyncDisposable
{
    public static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);

    /// <summary>
    /// Set once StartSessionAsync has started the session, so that DisposeAsync only ends a session
    /// that exists.
    /// </summary>
    private bool _started;

    public PendingTaskTestHost()
    {
        // The Comms property initializer runs before this constructor body, so the switch already
        // exists here. The same instance is registered under both interfaces, so a status set
        // through Comms is what every component sees, whichever interface it asks for.
        Services = new ServiceCollection()
            .AddLogging()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddSingleton<ICommsStatusManager>(Comms)
            .AddSingleton<INetworkInfoService>(Comms)
            .BuildServiceProvider();
    }

    public ServiceProvider Services { get; }
    public CommsSwitch Comms { get; } = new();

    /// <summary>
    /// Asks the registered factory for a runner built from config; the runner's dependencies come
    /// from this provider.
    /// </summary>
    public IPendingTaskRunner CreateRunner(AppSettingsTaskRunnerConfig config) =>
        Services.GetRequiredService<IPendingTaskRunnerFactory>().Create(config);

    /// <summary>
    /// Starts the user session and tells the session-aware components, as sign-in does.
    /// </summary>
    public async Task StartSessionAsync()
    {
        await Services.GetRequiredService<IUserSessionService>().StartSessionAsync();
        // Set right after the session starts and before the notifications, so a throwing notifier
        // still leaves a session for DisposeAsync to end.
        _started = true;
        var notifier = Services.GetRequiredService<ISessionAwareNotifier>();
        // Loading complete is sent before session started; PreferencesTestHost.SignInAsync uses
        // the same order.
        notifier.NotifyLoadingComplete();
        notifier.NotifySessionStarted();
    }

    public async ValueTask DisposeAsync()
    {
        // The session is ended while the provider is still alive, because the session service is
        // resolved from it.
        if (_started)
            await Services.GetRequiredService<IUserSessionService>().EndSessionAsync();
        await Services.DisposeAsync();
    }

    /// <summary>
    /// A single object serves as the status manager, the network info and its own current
    /// connection. Only Status ever changes. The connection reports LAN but not connected, with no
    /// signal, and ConnectionChanged discards subscriptions, so StatusChanged is the only event
    /// that can fire.
    /// </summary>
    internal sealed class CommsSwitch : ICommsStatusManager, INetworkInfoService, INetworkConnectionInfo
    {
        /// <summary>
        /// Stays NotLoggedIn until a test calls Set.
        /// </summary>
        public CommsStatus Status { get; private set; } = CommsStatus.NotLoggedIn;
        public DateTimeOffset? DisconnectedAt => null;
        public event EventHandler<CommsStatusChange>? StatusChanged;
        public event EventHandler? ConnectionChanged { add { } remove { } }
        public INetworkConnectionInfo CurrentConnection => this;
        public NetworkConnectionType ConnectionType => NetworkConnectionType.Lan;
        public bool IsConnected => false;
        public int? SignalStrength => null;

        /// <summary>
        /// Raises StatusChanged even when the status does not change: Set(x) twice gives a second
        /// event whose old and new values are both x.
        /// </summary>
        public void Set(CommsStatus status)
        {
            var old = Status;
            Status = status;
            StatusChanged?.Invoke(this, new CommsStatusChange(old, status));
        }

        /// <summary>
        /// Outcomes reported by components are dropped, so only Set can move the status.
        /// </summary>
        public void NotifyCommsOperationOutcome(CommsOperationOutcome outcome) { }
        public void CheckConnection() { }
    }
}

/// <summary>
/// A task whose runs fail while the script says so, then succeed; a permanent task retires itself,
/// and a waiting one runs until it is withdrawn.
/// </summary>
internal sealed class ScriptedTask(int failures = 0, bool permanent = false, bool waiting = false) : BasePendingTask(NullLogger.Instance)
{
    /// <summary>
    /// Decremented once per DoExecuteAsync. With failures = 2 the decrements give 1 and 0, so those
    /// runs throw, then -1, so the third and later runs complete.
    /// </summary>
    private int _failuresLeft = failures;

    /// <summary>
    /// Appended under a lock on the list itself.
    /// </summary>
    public List<DateTime> RunStarts { get; } = new();
    public bool Disposed { get; private set; }

    /// <summary>
    /// Marks the task pending, with an optional priority. Withdraw cancels a running execution and
    /// clears pending, which is the only way a waiting task ends.
    /// </summary>
    public void Request(SchedulePriority? priority = null) => SetPending(priority);

    public void Withdraw() => CancelExecutingAndSetNotPending();

    /// <summary>Completes once the state matches, checking the current state first.</summary>
    public Task<IPendingTaskState> WaitForAsync(Predicate<IPendingTaskState> condition)
    {
        // Continuations run asynchronously, so the awaiting test code does not run inline inside
        // the StateChanged raise.
        var reached = new TaskCompletionSource<IPendingTaskState>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Subscribes before checking the current state, so a change between the check and the
        // subscription is not missed. If both paths match, TrySetResult keeps the first result.
        // The handler is never removed.
        StateChanged += (_, change) =>
        {
            if (condition(change.NewState))
                reached.TrySetResult(change.NewState);
        };
        if (condition(State))
            reached.TrySetResult(State);
        // Fails with a TimeoutException if the state is not reached within 10 seconds.
        return reached.Task.WaitAsync(TimeSpan.FromSeconds(10));
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        // Recorded before the permanent branch, so permanent runs are counted too.
        lock (RunStarts)
            RunStarts.Add(DateTime.Now);
        // The permanent path skips the base execution and DoExecuteAsync, so the failure counter
        // is left untouched.
        if (permanent)
            return ExecutionResult.PermanentSuccess;
        return await base.TryExecuteAsync(cancellationToken);
    }

    /// <summary>
    /// Waiting is checked first, so a waiting task never uses up its failures and ends only when
    /// the token is cancelled. The counter is decremented with Interlocked so that overlapping runs
    /// each consume exactly one failure.
    /// </summary>
    protected override Task DoExecuteAsync(CancellationToken cancellationToken) =>
        waiting ? Task.Delay(Timeout.Infinite, cancellationToken)
        : Interlocked.Decrement(ref _failuresLeft) >= 0 ? throw new IOException("server unreachable") : Task.CompletedTask;

    public override void Dispose()
    {
        // Set before base.Dispose, so the flag is true even if the base throws.
        Disposed = true;
        base.Dispose();
    }
}

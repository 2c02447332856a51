/*
 * Tests the pending-task runner through PendingTaskTestHost, which starts the session, sets the
 * comms status and builds runners from AppSettingsTaskRunnerConfig. Each test adds a ScriptedTask
 * to a runner, requests it, and awaits a condition on the task's state. ScriptedTask records every
 * run start and can fail a set number of times, end permanently, or wait. The tests cover waiting
 * for the session, retry intervals, retry with backoff and a retry count, scheduled delay against
 * immediate priority and flushing, holding for comms, retiring, withdrawal and refusal of an
 * unnamed config.
 */
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Xunit;

namespace Pelravel.Responder.Tests.PendingTask;

public sealed class PendingTaskRunnerTests : IAsyncDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test and then calls DisposeAsync, so every test gets
    /// its own host.
    /// </summary>
    private readonly PendingTaskTestHost _host = new();

    public ValueTask DisposeAsync() => _host.DisposeAsync();

    [Fact]
    public async Task PendingTask_WaitsForTheSession_ThenRunsAndReportsItsEnd()
    {
        var runner = _host.CreateRunner(new AppSettingsTaskRunnerConfig { Name = "upload" });
        var task = new ScriptedTask();
        runner.Add(task);
        task.Request();

        // Quiet is a pause long enough to show nothing ran; without a session, RunStarts must stay
        // empty.
        await Task.Delay(PendingTaskTestHost.Quiet);
        Assert.Empty(task.RunStarts);

        await _host.StartSessionAsync();
        var end = await task.WaitForAsync(s => s.LastExecutionCompleted != null);

        Assert.Single(task.RunStarts);
        Assert.False(end.IsPending);
        Assert.False(end.IsExecuting);
        Assert.True(end.IsSucceeding);
    }

    [Fact]
    public async Task FailingTask_IsRetriedAtTheRetryInterval_UntilItSucceeds()
    {
        await _host.StartSessionAsync();
        // RetryInterval is an ISO 8601 duration: PT0.1S is 100 ms.
        var runner = _host.CreateRunner(new AppSettingsTaskRunnerConfig { Name = "send", RetryInterval = "PT0.1S" });
        var task = new ScriptedTask(failures: 2);
        runner.Add(task);
        var failures = 0;
        // Tracks the highest FailureCount seen, because the final state after the success resets
        // it to 0.
        task.StateChanged += (_, change) => failures = Math.Max(failures, change.NewState.FailureCount);

        task.Request();
        var end = await task.WaitForAsync(s => s.LastExecutionCompleted != null && s.IsSucceeding && !s.IsPending);

        Assert.Equal(3, task.RunStarts.Count);
        Assert.Equal(2, failures);
        // Each pair of consecutive starts must be at least 90 ms apart, allowing 10 ms under the
        // 100 ms interval.
        Assert.All(task.RunStarts.Zip(task.RunStarts.Skip(1)), pair => Assert.True(pair.Second - pair.First >= TimeSpan.FromMilliseconds(90)));
        Assert.Equal(0, end.FailureCount);
    }

    [Fact]
    public async Task FailingTask_WithoutRetry_StaysFailedUntilRequestedAgain()
    {
        await _host.StartSessionAsync();
        // No retry setting is given, so a failed run is not repeated on its own.
        var runner = _host.CreateRunner(new AppSettingsTaskRunnerConfig { Name = "serials" });
        var task = new ScriptedTask(failures: 1);
        runner.Add(task);

        task.Request();
        var failed = await task.WaitForAsync(s => s.IsFailing && !s.IsExecuting);
        await Task.Delay(PendingTaskTestHost.Quiet);

        Assert.Single(task.RunStarts);
        // The failed task is still pending, which is why the next Request runs it again.
        Assert.True(failed.IsPending);

        task.Request();
        await task.WaitForAsync(s => s.IsSucceeding && !s.IsPending && !s.IsExecuting);
        Assert.Equal(2, task.RunStarts.Count);
    }

    [Fact]
    public async Task BackoffRetry_GivesUpAfterTheRetryCount()
    {
        await _host.StartSessionAsync();
        // Retries start at 10 ms with RetryCount 2, so the first run plus two retries give three
        // runs and FailureCount 3, and then nothing more.
        var runner = _host.CreateRunner(new AppSettingsTaskRunnerConfig
            { Name = "logs", InitialRetryInterval = "PT0.01S", RetryCount = 2 });
        var task = new ScriptedTask(failures: int.MaxValue);
        runner.Add(task);

        task.Request();
        await task.WaitForAsync(s => s.FailureCount == 3 && !s.IsExecuting);
        await Task.Delay(PendingTaskTestHost.Quiet);

        Assert.Equal(3, task.RunStarts.Count);
    }

    [Fact]
    public async Task ScheduledTask_WaitsItsInterval_UnlessImmediateOrFlushed()
    {
        await _host.StartSessionAsync();
        // InitialInterval of one hour holds normal requests; Immediate priority runs at once, and
        // ExecuteAllReadyAsync flushes what is held.
        var runner = _host.CreateRunner(new AppSettingsTaskRunnerConfig { Name = "sync", InitialInterval = "PT1H" });
        var normal = new ScriptedTask();
        var urgent = new ScriptedTask();
        runner.Add(normal);
        runner.Add(urgent);

        normal.Request();
        urgent.Request(SchedulePriority.Immediate);
        await urgent.WaitForAsync(s => s.LastExecutionCompleted != null);
        await Task.Delay(PendingTaskTestHost.Quiet);
        Assert.Empty(normal.RunStarts);

        await runner.ExecuteAllReadyAsync(CancellationToken.None);
        Assert.Single(normal.RunStarts);
    }

    [Fact]
    public async Task RunnerNeedingComms_HoldsTasksUntilCommsConnect()
    {
        await _host.StartSessionAsync();
        // With RequireAvailableComms, the request is held until comms report Connected.
        var runner = _host.CreateRunner(new AppSettingsTaskRunnerConfig { Name = "evidence", RequireAvailableComms = true });
        var task = new ScriptedTask();
        runner.Add(task);

        task.Request();
        await Task.Delay(PendingTaskTestHost.Quiet);
        Assert.Empty(task.RunStarts);

        _host.Comms.Set(CommsStatus.Connected);
        await task.WaitForAsync(s => s.LastExecutionCompleted != null);
        Assert.Single(task.RunStarts);
    }

    [Fact]
    public async Task PermanentResult_RetiresTheTask()
    {
        await _host.StartSessionAsync();
        var runner = _host.CreateRunner(new AppSettingsTaskRunnerConfig { Name = "thumbnails" });
        var task = new ScriptedTask(permanent: true);
        runner.Add(task);

        task.Request();
        await task.WaitForAsync(s => s.IsObsolete);
        // A request after the task is obsolete must not start a second run.
        task.Request();
        await Task.Delay(PendingTaskTestHost.Quiet);

        Assert.True(task.Disposed);
        Assert.Single(task.RunStarts);
    }

    [Fact]
    public async Task RunningTask_WithdrawnByItsOwner_StaysWithdrawnWithoutAFailure()
    {
        var task = new ScriptedTask(waiting: true);
        task.Request();
        // The task is driven by hand without a runner. SetExecuting marks it executing only if the
        // predicate holds on its current state.
        Assert.True(task.SetExecuting(s => s.IsPending));
        var run = task.ExecuteAsync(CancellationToken.None);

        task.Withdraw();
        // WaitAsync throws TimeoutException if the withdrawn run has not ended within ten seconds.
        await run.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.False(task.State.IsPending);
        Assert.False(task.State.IsExecuting);
        Assert.Equal(0, task.State.FailureCount);
    }

    [Fact]
    public void Runner_WithoutName_IsRefused()
    {
        // A config without a Name is refused with ArgumentException when the runner is created.
        Assert.Throws<ArgumentException>(() => _host.CreateRunner(new AppSettingsTaskRunnerConfig()));
    }
}

/*
 * Tests the time provider from the system infrastructure: clock values rounded to the millisecond,
 * timers that fire, timeouts, and due times longer than a system timer accepts. The last three
 * tests replace the real timers through the ManualTimeProvider subclass. That lets a test watch a
 * long due time being counted down by an intermediate timer before the wrapped timer is armed.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Pelravel.Responder.Infrastructure.System.Internal.Timers;
using Pelravel.Responder.Infrastructure.System.Timers;
using Xunit;

namespace Pelravel.Responder.Tests.SystemServices;

public class ResponderTimeProviderTests
{
    private readonly ITimeProvider _timeProvider = new ServiceCollection()
        .AddLogging()
        .AddSystemInfrastructureComponents()
        .BuildServiceProvider()
        .GetRequiredService<ITimeProvider>();

    [Fact]
    public void Now_IsRoundedToWholeMilliseconds()
    {
        // Ticks modulo ticks per millisecond is zero only when no sub-millisecond part remains.
        Assert.Equal(0, _timeProvider.GetUtcNow().Ticks % TimeSpan.TicksPerMillisecond);
        Assert.Equal(0, _timeProvider.GetLocalNow().Ticks % TimeSpan.TicksPerMillisecond);
    }

    [Fact]
    public async Task CreateTimer_FiresAfterItsDueTime()
    {
        var fired = new TaskCompletionSource();
        using var timer = _timeProvider.CreateTimer(_ => fired.TrySetResult(), TimeSpan.FromMilliseconds(10));

        await fired.Task.WaitAsync(TimeSpan.FromSeconds(10));
    }

    [Fact]
    public void CreateTimer_AcceptsTimesBeyondWhatASystemTimerHolds()
    {
        using var timer = _timeProvider.CreateTimer(_ => { }, TimeSpan.FromDays(60));

        Assert.True(timer.Change(TimeSpan.FromDays(60), TimeSpan.FromDays(60)));
    }

    [Fact]
    public async Task WaitAsync_ThrowsWhenTheTaskOutlastsTheTimeout()
    {
        var neverDone = new TaskCompletionSource<int>().Task;

        await Assert.ThrowsAsync<TimeoutException>(() => _timeProvider.WaitAsync(neverDone, TimeSpan.FromMilliseconds(20)));
    }

    [Fact]
    public void LongDueTime_IsCountedDownInStepsThenArmsTheTimer()
    {
        var provider = new ManualTimeProvider();
        var child = new ManualTimer(_ => { });

        // Worked through: 50 days is counted down in 20-day steps, the countdown fires at 20 and
        // at 40 days, and only then is the wrapped timer armed with the remaining 10 days.
        child.WrapAndChange(provider, TimeSpan.FromDays(50), Timeout.InfiniteTimeSpan);
        var countdown = provider.Timers.Single();
        Assert.Equal(TimeSpan.FromDays(20), countdown.DueTime);

        countdown.Fire();
        Assert.Equal(TimeSpan.FromDays(20), countdown.DueTime);
        Assert.Null(child.DueTime);

        countdown.Fire();
        Assert.Equal(TimeSpan.FromDays(10), child.DueTime);
    }

    [Fact]
    public void ShortChange_CancelsACountdownInProgress()
    {
        var provider = new ManualTimeProvider();
        var child = new ManualTimer(_ => { });
        var wrapper = child.WrapAndChange(provider, TimeSpan.FromDays(50), Timeout.InfiniteTimeSpan);

        // Firing the old countdown afterwards must not overwrite the short due time with the
        // remainder of the long one.
        wrapper.Change(TimeSpan.FromSeconds(1), Timeout.InfiniteTimeSpan);
        provider.Timers.Single().Fire();

        Assert.Equal(TimeSpan.FromSeconds(1), child.DueTime);
    }

    [Fact]
    public void StoppedTimer_WithALongPeriod_StaysStopped()
    {
        var provider = new ManualTimeProvider();
        var child = new ManualTimer(_ => { });

        // An infinite due time leaves every timer stopped, even with a period longer than a system
        // timer holds.
        child.WrapAndChange(provider, Timeout.InfiniteTimeSpan, TimeSpan.FromDays(60));

        Assert.All(provider.Timers, countdown => Assert.Equal(Timeout.InfiniteTimeSpan, countdown.DueTime));
        Assert.Equal(Timeout.InfiniteTimeSpan, child.DueTime);
    }

    /// <summary>
    /// Hands out timers that fire only when the test says so.
    /// </summary>
    private sealed class ManualTimeProvider() : ResponderTimeProvider(NullLoggerFactory.Instance)
    {
        /// <summary>
        /// Every timer the provider creates is recorded here so that tests can inspect and fire it,
        /// and the due time and period passed in are ignored until Change is called.
        /// </summary>
        public List<ManualTimer> Timers { get; } = new();

        public override ITimer CreateTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period)
        {
            var timer = new ManualTimer(callback);
            Timers.Add(timer);
            return timer;
        }
    }

    private sealed class ManualTimer(TimerCallback callback) : ITimer
    {
        /// <summary>
        /// Null until Change is called, which tells a timer that was never armed apart from one set
        /// to infinite.
        /// </summary>
        public TimeSpan? DueTime { get; private set; }

        public bool Change(TimeSpan dueTime, TimeSpan period)
        {
            DueTime = dueTime;
            return true;
        }

        /// <summary>
        /// Calls the callback directly with null state, in place of the due time elapsing.
        /// </summary>
        public void Fire() => callback(null);

        public void Dispose()
        {
        }

        public ValueTask DisposeAsync() => default;
    }
}

/*
 * Drives ICommsStatusManager directly with reported outcomes after CommsTestHost.StartAsync and
 * watches the effects through the fakes: the disconnect time saved to MemoryDisconnectInfo, the
 * connectivity poll seen by FakeConnectionChecker, and the StatusChanged event.
 */
using Pelravel.Responder.Infrastructure.Comms.Status;
using Xunit;

namespace Pelravel.Responder.Tests.Comms;

/// <summary>
/// How outcomes reported by the gateway calls and the web socket become the comms status.
/// </summary>
public class CommsStatusManagerTests
{
    [Fact]
    public async Task LostConnection_IsTimedStoredAndPolledUntilItIsBack()
    {
        await using var host = new CommsTestHost();
        await host.StartAsync();

        host.StatusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Error);

        Assert.Equal(CommsStatus.ConnectionFailing, host.StatusManager.Status);
        Assert.NotNull(host.StatusManager.DisconnectedAt);
        // The save and the poll complete separately from the outcome call, so the test waits on
        // the fakes' completion sources, up to ten seconds each.
        await host.DisconnectInfo.Saved.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(host.StatusManager.DisconnectedAt, host.DisconnectInfo.Value!.DisconnectedAt);
        await host.Checker.Checked.Task.WaitAsync(TimeSpan.FromSeconds(10));

        // A success after the outage clears the disconnect time.
        host.StatusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Success);

        Assert.Equal(CommsStatus.Connected, host.StatusManager.Status);
        Assert.Null(host.StatusManager.DisconnectedAt);
    }

    [Fact]
    public async Task AuthenticationFailure_IsAnnouncedAsItsOwnStatus()
    {
        await using var host = new CommsTestHost();
        await host.StartAsync();
        var changed = new TaskCompletionSource<CommsStatusChange>();
        // Subscribed before the outcome is reported so the change cannot be missed.
        host.StatusManager.StatusChanged += (_, change) => changed.TrySetResult(change);

        host.StatusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.AuthenticationFailure);

        var change = await changed.Task.WaitAsync(TimeSpan.FromSeconds(10));
        // No gateway call happened since start, so the first change still comes from NotLoggedIn.
        Assert.Equal(CommsStatus.NotLoggedIn, change.OldStatus);
        Assert.Equal(CommsStatus.AuthenticationFailing, change.NewStatus);
    }
}

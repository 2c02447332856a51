/*
 * Tests SyncStatusAggregator: how it combines the upload and download statuses of tracked
 * summaries, counts active items, raises ActiveCountChanged, and counts repeated tracking of the
 * same item. TestSummary lets each test set both statuses directly. Its Set recalculates the
 * status, which is how the aggregator hears of a change.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Xunit;

namespace Pelravel.Responder.Tests.Media;

public class SyncStatusAggregatorTests
{
    [Fact]
    public void Aggregator_CombinesUploadAndDownloadByPriority_AndCountsActiveItems()
    {
        var uploading = new TestSummary(SyncStatus.Syncing, SyncStatus.Synced);
        var failedDownload = new TestSummary(SyncStatus.Synced, SyncStatus.Error);
        var aggregator = new SyncStatusAggregator();
        var changes = 0;
        aggregator.ActiveCountChanged += (_, _) => changes++;

        aggregator.TrackItemStateChange(uploading);
        aggregator.TrackItemStateChange(failedDownload);

        // The combined status is Syncing even though the download side is Error, so an upload that
        // is Syncing outranks a failed download.
        Assert.Equal((SyncStatus.Syncing, SyncStatus.Error, SyncStatus.Syncing),
            (aggregator.UploadSyncStatus, aggregator.DownloadSyncStatus, aggregator.SyncStatus));
        // uploading counts as active on the upload side and failedDownload on the download side,
        // giving a total of 2.
        Assert.Equal((1, 1, 2), (aggregator.UploadActiveCount, aggregator.DownloadActiveCount, aggregator.TotalActiveCount));

        uploading.Set(SyncStatus.Pending, SyncStatus.Synced);

        Assert.Equal((SyncStatus.Pending, SyncStatus.Pending), (aggregator.UploadSyncStatus, aggregator.SyncStatus));

        // Once failedDownload is untracked, its Error no longer reaches any total.
        aggregator.UnTrackItemStateChange(failedDownload);
        uploading.Set(SyncStatus.Synced, SyncStatus.Synced);

        Assert.Equal((SyncStatus.Synced, 0), (aggregator.SyncStatus, aggregator.TotalActiveCount));
        // Counts the ActiveCountChanged events raised by the tracking, status and untracking steps
        // above.
        Assert.Equal(4, changes);
    }

    [Fact]
    public void Aggregator_KeepsAnItemTrackedTwiceUntilItIsUntrackedTwice()
    {
        var item = new TestSummary(SyncStatus.Pending, SyncStatus.Synced);
        var aggregator = new SyncStatusAggregator();

        aggregator.TrackItemStateChange(item);
        // Tracking is counted: after two tracks and one untrack, the item's Pending still shows.
        aggregator.TrackItemStateChange(item);
        aggregator.UnTrackItemStateChange(item);

        Assert.Equal(SyncStatus.Pending, aggregator.SyncStatus);

        aggregator.UnTrackItemStateChange(item);

        Assert.Equal(SyncStatus.Synced, aggregator.SyncStatus);
    }

    [Fact]
    public void Aggregator_ClearedWithAnItemTrackedTwice_StopsFollowingIt()
    {
        var item = new TestSummary(SyncStatus.Pending, SyncStatus.Synced);
        var aggregator = new SyncStatusAggregator();
        aggregator.TrackItemStateChange(item);
        aggregator.TrackItemStateChange(item);

        // Clearing drops the item however often it was tracked. The later Set no longer reaches
        // the aggregator, which with nothing tracked reports Synced and no active items.
        aggregator.ClearTrackedItems();
        item.Set(SyncStatus.Error, SyncStatus.Synced);

        Assert.Equal((SyncStatus.Synced, 0), (aggregator.SyncStatus, aggregator.TotalActiveCount));
    }

    private sealed class TestSummary : SyncStatusSummary
    {
        private SyncStatus _upload;
        private SyncStatus _download;

        public TestSummary(SyncStatus upload, SyncStatus download) => Set(upload, download);

        /// <summary>
        /// Recalculating after storing both values is what pushes the new statuses to any
        /// aggregator tracking this summary.
        /// </summary>
        public void Set(SyncStatus upload, SyncStatus download)
        {
            (_upload, _download) = (upload, download);
            CalculateAndUpdateSyncStatus();
        }

        protected override SyncStatus CalculateUploadSyncStatusUnsafe() => _upload;

        protected override SyncStatus CalculateDownloadSyncStatusUnsafe() => _download;
    }
}

/*
 * Combines the sync summaries of tracked items into one summary, with active upload and download
 * counts and an event when those counts change.
 */
using System;

namespace Pelravel.Responder.Core.Media.Syncing
{
    public interface ISyncStatusAggregator : ISyncStatusSummary
    {
        event EventHandler ActiveCountChanged;
        int UploadActiveCount { get; }
        int DownloadActiveCount { get; }
        int TotalActiveCount { get; }
        void TrackItemStateChange(ISyncStatusSummary item);
        void UnTrackItemStateChange(ISyncStatusSummary item);
    }
}

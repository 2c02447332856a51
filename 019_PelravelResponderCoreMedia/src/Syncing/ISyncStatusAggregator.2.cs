using System;

namespace Pelravel.Responder.Core.Media.Syncing;

public interface ISyncStatusAggregator : ISyncStatusSummary
{
    event EventHandler ActiveCountChanged;

    int ActiveCount { get; }

    void TrackItemStateChange(ISyncStatusSummary item);

    void UnTrackItemStateChange(ISyncStatusSummary item);
}

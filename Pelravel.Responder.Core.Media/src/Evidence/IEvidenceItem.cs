/*
 * Contract for one piece of evidence, whether captured or imported. Changes reach observers in two
 * ways: through the events and through registered IEvidenceStateChangedListener instances.
 * Downloads of its forms go through EvidenceRepresentations, and its upload progress and sync
 * state come from separate monitor objects.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Media.Evidence;

public partial interface IEvidenceItem
{
    event EventHandler? StateChanged;
    event EventHandler? MetaDataChanged;
    event EventHandler? DescriptionChanged;
    string Id { get; }
    EvidenceState State { get; }
    bool IsPlaying { get; }
    bool IsSelected { get; }
    /// <summary>
    /// UploadMonitor is nullable, so check it before reading upload progress from it.
    /// </summary>
    IUploadMonitor? UploadMonitor { get; }
    IEvidenceRepresentations EvidenceRepresentations { get; }
    string ContentType { get; }
    EvidenceType EvidenceType { get; }
    EvidenceKey EvidenceKey { get; }
    string? Description { get; }
    Uri? ContentLink { get; set; }
    bool ContentLinkCheckRequired { get; set; }
    void RequestObsolete();

    DateTimeOffset? StartTime { get; set; }
    DateTimeOffset? EndTime { get; set; }
    TimeSpan? Duration { get; }
    string? OriginalFileName { get; }
    DateTimeOffset? ImportTime { get; }
    FileAttachmentSource? Source { get; }
    /// <summary>
    /// The summary that ISyncStatusAggregator.TrackItemStateChange takes, letting the item count
    /// toward the aggregate sync status.
    /// </summary>
    ISyncStatusSummary SyncSummary { get; }

    void SetDescription(string? description);
    /// <summary>
    /// Records import details; GetDisplayDate picks ImportTime over StartTime whenever IsImported
    /// is true.
    /// </summary>
    void SetImportProperties(string originalFileName, DateTimeOffset importTime, FileAttachmentSource? source);
    bool IsImported { get; }

    void UpdateFromDto(
        EvidenceKey evidenceKey,
        DateTimeOffset? startTime = null,
        DateTimeOffset? endTime = null,
        string? contentType = null);
    IEnumerable<ILocation>? Locations { get; set; }

    void SetIsPlaying(bool isPlaying);
    void SetIsSelected(bool isSelected);
    void RegisterStateChangeListener(IEvidenceStateChangedListener listener);
    void UnRegisterStateChangeListener(IEvidenceStateChangedListener listener);
}

using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Media.Evidence;

public interface IEvidenceItem
{
    event EventHandler StateChanged;
    event EventHandler MetaDataChanged;

    string Id { get; }
    EvidenceState State { get; }
    bool IsPlaying { get; }
    bool IsSelected { get; }
    IUploadMonitor UploadMonitor { get; }
    IEvidenceRepresentations EvidenceRepresentations { get; }
    string ContentType { get; }
    EvidenceType EvidenceType { get; }

    string EvidenceId { get; }
    Uri ContentLink { get; set; }
    bool ContentLinkCheckRequired { get; set; }

    void RequestObsolete();

    DateTimeOffset? StartTime { get; set; }

    DateTimeOffset? EndTime { get; set; }

    TimeSpan? Duration { get; }

    string OriginalFileName { get; }

    DateTimeOffset? ImportTime { get; }

    FileAttachmentSource? Source { get; }

    ISyncStatusSummary SyncSummary { get; }

    void SetImportProperties(string originalFileName, DateTimeOffset importTime, FileAttachmentSource? source);

    bool IsImported { get; }

    void UpdateFromDto(string evidenceId, DateTimeOffset? startTime = null, DateTimeOffset? endTime = null, string contentType = null);

    IEnumerable<ILocation> Locations { get; set; }

    void SetIsPlaying(bool isPlaying);

    void SetIsSelected(bool isSelected);

    void RegisterStateChangeListener(IEvidenceStateChangedListener listener);

    void UnRegisterStateChangeListener(IEvidenceStateChangedListener listener);
}

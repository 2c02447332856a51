/*
 * Thumbnail variant of the evidence download task, which schedules itself eagerly and at raised
 * priority.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download;

public class DownloadThumbnailPendingTask(ILogger logger, IEvidenceDownloader evidenceDownloader) : DownloadEvidenceMediaPendingTask(logger, evidenceDownloader, EvidenceRepresentation.Thumbnail)
{
    public override void Initialize(IInternalEvidenceItem evidenceItem)
    {
        base.Initialize(evidenceItem);

        // Unlike the base handler, an existing request makes the task pending during setup without
        // checking the UploadComplete state.
        if (IsDownloadRequested(evidenceItem))
        {
            SetPending();
        }
    }

    protected override void OnDownloadRequested()
    {
        // Priority is set before the base marks the task pending.
        SetPriority(SchedulePriority.Immediate);
        base.OnDownloadRequested();
    }
}

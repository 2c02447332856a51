/*
 * Specializes the evidence download task for the content-link representation, adding a background
 * link check that takes precedence over a normal download. When the item's
 * ContentLinkCheckRequired flag is set, a status change schedules the task and execution only
 * verifies the link. Otherwise execution falls back to the base download of the ContentLink
 * representation.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask.BasePendingTask;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download
{
    public class DownloadContentLinkPendingTask : DownloadEvidenceMediaPendingTask
    {
        public DownloadContentLinkPendingTask(ILogger logger, IEvidenceDownloader evidenceDownloader) :
            base(logger, evidenceDownloader, EvidenceRepresentation.ContentLink)
        {
        }

        protected override void OnStatusChanged(object sender, EventArgs e)
        {
            if (_evidenceItem.ObsoleteRequested)
            {
                SetObsolete();
            }
            else if (CanDownload())
            {
                // Unlike the base handler, a pending link check schedules the task even without a
                // download request, and it calls SetPending directly rather than going through
                // OnDownloadRequested.
                if (_evidenceItem.ContentLinkCheckRequired || IsDownloadRequested(_evidenceItem))
                {
                    SetPending(true);
                }
            }
        }

        protected override async Task<ExecutionResult> TryExecuteAsync(System.Threading.CancellationToken cancellationToken)
        {
            if (_evidenceItem.ContentLinkCheckRequired)
            {
                try
                {
                    await _evidenceDownloader.CheckContentLinkAsync(_evidenceItem, cancellationToken);
                    return ExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, "Error checking content link");
                    // Every exception from the check returns plain Failure rather than
                    // Failure_DoNotRetry, including errors the base download would treat as
                    // persistent.
                    return ExecutionResult.Failure;
                    // do not notify failure, as this is a background link check. Low likelihood of valid link -> indefinite failure state
                }
            }

            return await base.TryExecuteAsync(cancellationToken);
        }
    }
}

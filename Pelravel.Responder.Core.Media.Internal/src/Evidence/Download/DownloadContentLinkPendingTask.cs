/*
 * Handles the ContentLink representation as a pending task that can do either of two jobs: verify
 * an existing content link, or download it. A status change on an item marked obsolete cancels the
 * task and makes it obsolete. Otherwise, the task becomes pending when downloading is allowed and
 * either a link check is required or a download was requested. When a check is required, a run
 * performs only that check.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download
{
    public class DownloadContentLinkPendingTask : DownloadEvidenceMediaPendingTask
    {
        public DownloadContentLinkPendingTask(ILogger logger, IEvidenceDownloader evidenceDownloader) : base(logger,
            evidenceDownloader, EvidenceRepresentation.ContentLink)
        {
        }

        protected override void OnStatusChanged(object sender, EventArgs e)
        {
            if (_evidenceItem.ObsoleteRequested)
            {
                CancelExecutingAndSetObsolete();
                return;
            }

            if (CanDownload())
            {
                // A required link check is enough to schedule the task, even if no download was
                // requested.
                if (_evidenceItem.ContentLinkCheckRequired || IsDownloadRequested(_evidenceItem))
                {
                    SetPending();
                }
            }
        }

        protected override async Task<BasePendingTask.ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
        {
            if (_evidenceItem.ContentLinkCheckRequired)
            {
                try
                {
                    await _evidenceDownloader.CheckContentLinkAsync(_evidenceItem, cancellationToken);
                    // A successful check ends the run without falling through to the base
                    // download.
                    return ExecutionResult.Success;
                }
                catch (Exception e)
                {
                    Logger.LogWarning(e, "Error checking content link");
                    // A failed check is reported as a temporary failure rather than a permanent
                    // one.
                    return ExecutionResult.Failure;
                }
            }


            return await base.TryExecuteAsync(cancellationToken);
        }
    }
}

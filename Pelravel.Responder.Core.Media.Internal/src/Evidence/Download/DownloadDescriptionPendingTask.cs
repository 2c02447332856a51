/*
 * Handles the Description representation as a pending task. A status change on an obsolete item
 * cancels the task and makes it obsolete. A requested description starts the download when
 * downloading is allowed. The download itself goes through the downloader's description-specific
 * method.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download
{
    public class DownloadDescriptionPendingTask : DownloadEvidenceMediaPendingTask
    {
        public DownloadDescriptionPendingTask(ILogger<DownloadDescriptionPendingTask> logger, IEvidenceDownloader evidenceDownloader) : base(logger, evidenceDownloader, EvidenceRepresentation.Description)
        {
        }

        protected override void OnStatusChanged(object sender, EventArgs e)
        {
            // Obsolescence is checked first, so an obsolete item never starts a download.
            if (_evidenceItem.ObsoleteRequested)
            {
                CancelExecutingAndSetObsolete();
                return;
            }

            if (CanDownload() && IsDownloadRequested(_evidenceItem))
            {
                // Unlike the content-link task, this calls OnDownloadRequested rather than
                // SetPending, and only when a download was actually requested.
                OnDownloadRequested();
            }
        }

        protected override async Task DownloadAsync(CancellationToken cancellationToken)
        {
            await _evidenceDownloader.DownloadDescriptionAsync(_evidenceItem, cancellationToken);
        }
    }
}

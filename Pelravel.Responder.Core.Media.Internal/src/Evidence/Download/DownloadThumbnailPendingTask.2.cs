/*
 * Downloads the thumbnail representation, raising its priority before scheduling and checking at
 * Initialize whether a thumbnail was already requested.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download
{
    public class DownloadThumbnailPendingTask : DownloadEvidenceMediaPendingTask
    {
        public DownloadThumbnailPendingTask(ILogger logger, IEvidenceDownloader evidenceDownloader) :
            base(logger, evidenceDownloader, EvidenceRepresentation.Thumbnail)
        {
        }

        public override void Initialize(IInternalEvidenceItem evidenceItem)
        {
            base.Initialize(evidenceItem);
            // Catches a request made before the event handlers were subscribed. This check skips
            // CanDownload, so the task is set pending whatever the item's state.
            if (IsDownloadRequested(evidenceItem))
            {
                SetPending(true);
            }
        }

        protected override void OnDownloadRequested()
        {
            SetPriority(1);
            base.OnDownloadRequested();
        }
    }
}

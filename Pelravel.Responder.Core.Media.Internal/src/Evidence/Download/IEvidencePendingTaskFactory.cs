/*
 * Creates the pending tasks the evidence module runs in the background: one downloading a given
 * representation of an item, one saving its description and one sending its description.
 */
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Description;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download
{
    public interface IEvidencePendingTaskFactory
    {
        DownloadEvidenceMediaPendingTask CreateDownloadPendingTask
        (
            IInternalEvidenceItem evidenceItem,
            EvidenceRepresentation representation
        );
        SaveDescriptionPendingTask CreateSaveDescriptionPendingTask(IInternalEvidenceItem evidenceItem);
        SendDescriptionPendingTask CreateSendDescriptionPendingTask(IInternalEvidenceItem evidenceItem);
    }
}

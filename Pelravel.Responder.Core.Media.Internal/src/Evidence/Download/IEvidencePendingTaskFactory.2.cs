/*
 * Declares how a download pending task is built for one representation of an internal evidence
 * item.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download;

public interface IEvidencePendingTaskFactory
{
    DownloadEvidenceMediaPendingTask CreatePendingTask(IInternalEvidenceItem evidenceItem, EvidenceRepresentation representation);
}

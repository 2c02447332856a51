/*
 * Builds evidence items with a given set of representations, and the pending tasks that download
 * one representation of an item.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models;

public interface IMediaFactory
{
    IPendingTask CreateDownloadMediaPendingTask(IInternalEvidenceItem evidenceItem, EvidenceRepresentation representation);
    IInternalEvidenceItem CreateEvidenceItem(string id, EvidenceType evidenceType, params EvidenceRepresentation[] representations);
}

/*
 * Looks up internal evidence items by id: the get-or-create form always yields an item, while the
 * plain lookup returns null when none exists.
 */
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Evidence
{
    public interface IInternalEvidenceService
    {
        IInternalEvidenceItem GetOrCreateInternalItem(string id, EvidenceType evidenceType);
        IInternalEvidenceItem? GetInternalItemById(string id);
    }
}

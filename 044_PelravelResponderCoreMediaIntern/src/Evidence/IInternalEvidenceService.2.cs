namespace Pelravel.Responder.Core.Media.Internal.Evidence;

using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

public interface IInternalEvidenceService
{
    IInternalEvidenceItem GetOrCreateInternalItem(string id, EvidenceType evidenceType);
}

/*
 * Contract for setting up the description state of a given evidence item.
 */
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Evidence;

public interface IInternalDescriptionService
{
    void InitializeDescription(IInternalEvidenceItem evidenceItem);
}

/*
 * Deletes stored evidence whose id is not in a given set of known ids. For each stream
 * representation it lists the ids the repository holds, subtracts the known set, and starts one
 * RemoveAsync per leftover id. It then awaits every removal across all representations together.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Deleter;

public class OrphanedMediaDeleter : IOrphanedMediaDeleter
{
    private readonly IEvidenceRepository _evidenceRepository;

    public OrphanedMediaDeleter(IEvidenceRepository evidenceRepository)
    {
        _evidenceRepository = evidenceRepository;
    }

    public Task DeleteOrphanedMediaAsync(ISet<string> knownIds, CancellationToken cancellationToken)
    {
        var representations = EvidenceRepresentationUtils.GetStreamValues();
        // Task.WhenAll waits for every representation's removals and faults if any one of them
        // fails.
        return Task.WhenAll(representations.Select(DeleteOrphanedMediaAsync));

        Task DeleteOrphanedMediaAsync(EvidenceRepresentation representation)
        {
            return DeleteOrphanedMediaForRepresentation(representation, knownIds, cancellationToken);
        }
    }

    private Task DeleteOrphanedMediaForRepresentation(EvidenceRepresentation representation, ISet<string> knownIds,
        CancellationToken cancellationToken)
    {
        var orphanedIds = OrphanedIds(representation, knownIds);
        return Task.WhenAll(orphanedIds.Select(id => DeleteMediaAsync(representation, id, cancellationToken)));
    }

    private Task DeleteMediaAsync(EvidenceRepresentation representation, string id, CancellationToken cancellationToken)
    {
        // Cancellation is checked only when each removal is created, during the lazy Select inside
        // WhenAll. Removals already started are not cancelled, because the token is not passed to
        // RemoveAsync.
        cancellationToken.ThrowIfCancellationRequested();
        return _evidenceRepository.RemoveAsync(representation, id);
    }

    private IEnumerable<string> OrphanedIds(EvidenceRepresentation representation, ISet<string> knownIds)
    {
        var existingOnDisk = _evidenceRepository.GetAllIds(representation);
        // Except yields each leftover id once: stored {a, b, c} with known {b} gives a and c.
        var orphanedIds = existingOnDisk.Except(knownIds);
        return orphanedIds;
    }
}

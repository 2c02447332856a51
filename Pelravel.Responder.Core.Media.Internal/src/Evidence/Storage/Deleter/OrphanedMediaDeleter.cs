/*
 * Removes locally stored evidence representations and saved descriptions whose ids are not in a
 * caller-supplied set of known ids. DeleteOrphanedMediaAsync runs the evidence and description
 * passes side by side. The evidence pass runs one sub-pass per stream representation from
 * EvidenceRepresentationUtils.GetStreamValues: it lists that representation's stored ids and
 * removes each one missing from the set. The description pass first awaits the full list of saved
 * description ids and then removes the leftovers. Every removal starts at once and is joined
 * through Task.WhenAll, so the returned task finishes only after all removals end and faults if
 * any of them fails.
 */
namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Deleter;

using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evidence;
using Repositories;
using Core.Media.Evidence;

/// <summary>
/// Удаляет сохраненные представления доказательств и описания, которые не относятся к известным идентификаторам
/// </summary>
public class OrphanedMediaDeleter : IOrphanedMediaDeleter
{
    private readonly IEvidenceRepository _evidenceRepository;
    private readonly IDescriptionRepository _descriptionRepository;

    /// <summary>
    /// Создает экземпляр класса <see cref="OrphanedMediaDeleter"/>
    /// </summary>
    /// <param name="evidenceRepository">Репозиторий учета для обработки удаления сохраненных представлений</param>
    /// <param name="descriptionRepository">Репозиторий для обработки удаления описаний</param>
    public OrphanedMediaDeleter(
        IEvidenceRepository evidenceRepository,
        IDescriptionRepository descriptionRepository)
    {
        _evidenceRepository =
            evidenceRepository;

        _descriptionRepository =
            descriptionRepository;
    }

    /// <summary>
    /// Удаляет сиротские представления для учета и описания с помощью предоставленного списка идентификаторов
    /// </summary>
    /// <param name="knownIds">Список идентификаторов, которые следует пропустить при удалении</param>
    /// <param name="cancellationToken">Токен отмены</param>
    /// <returns>Ожидание завершения задачи</returns>
    public Task DeleteOrphanedMediaAsync(ISet<string> knownIds, CancellationToken cancellationToken)
    {
        // Both passes start before either is awaited, and the combined task waits for both even if
        // one fails.
        return Task.WhenAll(
            DeleteOrphanedEvidenceAsync(knownIds, cancellationToken),
            DeleteOrphanedDescriptionsAsync(knownIds, cancellationToken));
    }

    private Task DeleteOrphanedEvidenceAsync(ISet<string> knownIds, CancellationToken cancellationToken)
    {
        // Stored ids are listed separately for each representation and all use the same known set,
        // so an id removed from one representation is removed from every representation that still
        // holds it.
        return Task.WhenAll(EvidenceRepresentationUtils.GetStreamValues().Select(representation =>
            DeleteOrphanedEvidenceAsync(representation, knownIds, cancellationToken)));
    }

    private async Task DeleteOrphanedDescriptionsAsync(ISet<string> knownIds, CancellationToken cancellationToken)
    {
        // Deletions cannot start until the id list has arrived, hence the inner await before the
        // removals fan out.
        await Task.WhenAll((await GetOrphanedDescriptionIdsAsync(knownIds))
            .Select(id => DeleteDescriptionAsync(id, cancellationToken)));
    }

    private Task DeleteOrphanedEvidenceAsync(EvidenceRepresentation representation, ISet<string> knownIds,
        CancellationToken cancellationToken)
    {
        return Task.WhenAll(GetOrphanedEvidenceIds(representation, knownIds)
            .Select(id => DeleteEvidenceAsync(representation, id, cancellationToken)));
    }

    private Task DeleteEvidenceAsync(EvidenceRepresentation representation, string id, CancellationToken cancellationToken)
    {
        // The token is checked once per id as its removal is created and is not passed on, so
        // removals already started still run to the end. Because the evidence path is not async, a
        // cancellation raised here is thrown directly from DeleteOrphanedMediaAsync rather than
        // through the returned task.
        cancellationToken.ThrowIfCancellationRequested();

        return _evidenceRepository.RemoveAsync(representation, id);
    }

    private Task DeleteDescriptionAsync(string id, CancellationToken cancellationToken)
    {
        // Same per-id check as for evidence, but this path runs inside an async method, so here a
        // cancellation faults the returned task.
        cancellationToken.ThrowIfCancellationRequested();
        return _descriptionRepository.RemoveAsync(id);
    }

    private IEnumerable<string> GetOrphanedEvidenceIds(EvidenceRepresentation representation, ISet<string> knownIds)
    {
        // Listed synchronously, once per representation, when the deletion pass for that
        // representation starts.
        var persistedIds = _evidenceRepository.GetAllIds(representation);

        // Except returns the distinct stored ids missing from knownIds, using the default string
        // comparer rather than the set's own comparer. For example, stored {a, b, c} with known
        // {b} removes a and c, and an empty known set removes every stored id.
        return persistedIds.Except(knownIds);
    }

    private async Task<IEnumerable<string>> GetOrphanedDescriptionIdsAsync(ISet<string> knownIds)
    {
        // Same set difference as for evidence, applied to every saved description id.
        return (await _descriptionRepository.GetAllIdsAsync()).Except(knownIds);
    }
}

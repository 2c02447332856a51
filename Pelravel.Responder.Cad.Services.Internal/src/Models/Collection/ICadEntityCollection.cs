/*
 * Keyed collection of summarised CAD entities: per-key references, a DynamicData change stream,
 * and a snapshot of the current entities.
 */
using System.Collections.Generic;
using DynamicData;
using Pelravel.Responder.Cad.Services.Models;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection;

public interface ICadEntityCollection<TEntity, TKey> where TEntity : CadSummarisedEntityBase
{
    CadEntityReference<TEntity> GetReference(TKey key);

    IObservable<IChangeSet<TEntity, TKey>> ConnectToChanges();

    IReadOnlyCollection<TEntity> GetCurrentEntities();
}

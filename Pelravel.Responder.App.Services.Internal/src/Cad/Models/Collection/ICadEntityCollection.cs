/*
 * Keyed collection of dispatch entities. It offers a reference for each key, a DynamicData change
 * stream and a read-only snapshot of the current items.
 */
using System.Collections.ObjectModel;
using DynamicData;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;

public interface ICadEntityCollection<TEntity, TKey>
    where TEntity : CadSummarisedEntityBase
{
    CadEntityReference<TEntity> GetReference(TKey key);

    IObservable<IChangeSet<TEntity, TKey>> ConnectToChanges();

    IReadOnlyCollection<TEntity> GetCurrentEntities();
}

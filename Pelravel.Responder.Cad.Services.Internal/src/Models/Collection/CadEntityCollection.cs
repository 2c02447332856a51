/*
 * Keeps one shared entity object per key, made on first use by the factory passed in. Every live
 * entity sits in a plain dictionary, and the non-empty ones are also mirrored in a DynamicData
 * cache that observers connect to. An entity comes in either by reference through GetReference or
 * by data through UpdateFromDto. Each change then passes through UpdateCollections, which adds the
 * entity to the observable cache, takes it out, or drops it entirely once it is both empty and
 * unreferenced. A reference that is never released keeps its entity in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using DynamicData;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Models;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection;

public class CadEntityCollection<TEntity, TKey, TDto> : ICadEntityCollection<TEntity, TKey>
    where TEntity : CadSummarisedEntityBase<TKey, TDto>
    where TDto : AnnotatedCadDto
{
    private readonly Func<TKey, TEntity> _createEntityAction;
    private readonly Func<TDto, TKey> _dtoKeyExtractor;
    private readonly object _lock = new();
    /// <summary>
    /// Outstanding references per key. Read together with IsEmpty to decide when an entity can be
    /// discarded.
    /// </summary>
    private readonly ReferenceCounts<TKey> _referenceCounts = new();
    private readonly Dictionary<TKey, TEntity> _allEntities = new();

    /// <summary>
    /// Holds only entities whose IsEmpty is false, keyed by each entity's own Key, so subscribers
    /// never see placeholder entities.
    /// </summary>
    private readonly ISourceCache<TEntity, TKey> _populatedEntities =
        new SourceCache<TEntity, TKey>(entity => entity.Key);

    public CadEntityCollection(Func<TKey, TEntity> createEntityAction, Func<TDto, TKey> dtoKeyExtractor)
    {
        _createEntityAction = createEntityAction;
        _dtoKeyExtractor = dtoKeyExtractor;
    }

    public CadEntityReference<TEntity> GetReference(TKey key)
    {
        var entity = GetAndAddReference(key);
        // The release callback captures the entity instance fetched now, so releasing re-checks
        // that same object even if the key later maps to a new one.
        return new CadEntityReference<TEntity>(entity, () => RemoveReference(key, entity));
    }

    private void RemoveReference(TKey key, TEntity entity)
    {
        lock (_lock)
        {
            if (!_allEntities.TryGetValue(key, out var current) || !ReferenceEquals(current, entity))
                return;
            _referenceCounts.Decrement(key);
            UpdateCollections(key, entity);
        }
    }

    protected internal void UpdateFromDto(TDto detailsDto)
    {
        var key = _dtoKeyExtractor(detailsDto);
        var entity = GetOrCreate(key);
        entity.UpdateFromDto(detailsDto);
        // Runs after the update so an entity that just became non-empty is published to observers.
        UpdateCollections(key, entity);
    }

    protected internal void Remove(TKey key)
    {
        // GetOrCreate means an unknown key briefly creates an entity. It is then emptied and, with
        // no references, dropped and marked obsolete straight away.
        var entity = GetOrCreate(key);
        entity.RemoveAll();
        UpdateCollections(key, entity);
    }

    public IObservable<IChangeSet<TEntity, TKey>> ConnectToChanges() => _populatedEntities.Connect();

    /// <summary>
    /// This is a snapshot of the dictionary's values, so it also contains empty entities kept alive
    /// only by references.
    /// </summary>
    public IReadOnlyCollection<TEntity> GetCurrentEntities()
    {
        lock (_lock)
            return new List<TEntity>(_allEntities.Values);
    }

    private TEntity GetAndAddReference(TKey key)
    {
        lock (_lock)
        {
            _referenceCounts.Increment(key);
            return GetOrCreate(key);
        }
    }

    protected TEntity GetOrCreate(TKey key)
    {
        lock (_lock)
        {
            if (_allEntities.TryGetValue(key, out var entity))
                return entity;

            entity = _createEntityAction(key);
            _allEntities.Add(key, entity);
            return entity;
        }
    }

    /// <summary>
    /// Example: a referenced entity that becomes empty leaves the cache but stays in the
    /// dictionary. Once its last reference is released, the same check removes it and calls
    /// SetObsolete.
    /// </summary>
    private void UpdateCollections(TKey key, TEntity entity)
    {
        lock (_lock)
        {
            var isReferenced = _referenceCounts.IsReferenced(key);
            var isEmpty = entity.IsEmpty;
            var isPopulated = _populatedEntities.Lookup(key).HasValue;

            if (!isEmpty && !isPopulated)
                _populatedEntities.AddOrUpdate(entity);

            if (isEmpty && isPopulated)
                _populatedEntities.Remove(key);

            if (!isReferenced && isEmpty)
            {
                _allEntities.Remove(key);
                entity.SetObsolete();
            }
        }
    }

    /// <summary>
    /// Clears the counts, the dictionary and the observable cache. Cache subscribers receive
    /// removals for the entities that were populated.
    /// </summary>
    public void Unload()
    {
        lock (_lock)
        {
            _referenceCounts.Clear();
            _allEntities.Clear();
            _populatedEntities.Clear();
        }
    }
}

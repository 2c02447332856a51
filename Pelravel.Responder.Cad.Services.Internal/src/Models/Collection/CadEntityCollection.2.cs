/*
 * Keeps one shared entity per key, counts the references handed out for each key, and tracks which
 * entities currently hold data. Entities are built on demand by the supplied factory, filled from
 * DTOs by UpdateFromDetails and emptied by Remove. After each reference release, update or
 * removal, UpdateCollections reconciles that entity: populated entities are published into an
 * observable cache, and entities that are both unreferenced and empty are dropped and marked
 * obsolete. One lock guards the bookkeeping. C# locks are reentrant, so the nested locking through
 * GetOrCreate and UpdateCollections does not deadlock.
 */
using System;
using System.Collections.Generic;
using DynamicData;
using Pelravel.Responder.Cad.Services.Internal.Dtos;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection
{
    public class CadEntityCollection<TEntity, TKey, TDto> : ICadEntityCollection<TEntity, TKey> 
        where TEntity : CadSummarisedEntityBase<TKey, TDto> 
        where TDto : AnnotatedCadDto
    {
        private readonly Func<TKey, TEntity> _createEntityAction;
        private readonly Func<TDto, TKey> _detailsKeyExtractor;
        private readonly object _lock = new();
        private readonly ReferenceCounts<TKey> _referenceCounts = new();
        private readonly Dictionary<TKey, TEntity> _allEntities = new();
        /// <summary>
        /// Holds only entities that currently have data, keyed by their own Key, so subscribers of
        /// ConnectToChanges see an add when an entity fills and a remove when it empties.
        /// </summary>
        private readonly SourceCache<TEntity, TKey> _populatedEntities = new(entity => entity.Key);

        public CadEntityCollection(Func<TKey, TEntity> createEntityAction, Func<TDto, TKey> detailsKeyExtractor)
        {
            _createEntityAction = createEntityAction;
            _detailsKeyExtractor = detailsKeyExtractor;
        }

        public CadEntityReference<TEntity> GetReference(TKey key)
        {
            var entity = GetAndAddReference(key);
            // The release callback captures both the key and this exact instance, so disposing the
            // reference decrements that key's count and reconciles the same entity it was handed.
            return new CadEntityReference<TEntity>(entity, () => RemoveReference(key, entity));
        }

        private void RemoveReference(TKey key, TEntity entity)
        {
            lock (_lock)
            {
                _referenceCounts.Decrement(key);
                UpdateCollections(key, entity);
            }
        }

        protected internal void UpdateFromDetails(TDto detailsDto)
        {
            var key = _detailsKeyExtractor(detailsDto);
            var entity = GetOrCreate(key);
            entity.UpdateFromDetails(detailsDto);
            // Loading details may turn an empty entity into a populated one, so reconciling
            // afterwards is what publishes it to the observable cache.
            UpdateCollections(key, entity);
        }

        protected internal void Remove(TKey key)
        {
            // An unknown key gets an entity created here; being empty, it is discarded again by
            // UpdateCollections unless something holds a reference to it.
            var entity = GetOrCreate(key);
            entity.RemoveAll();
            UpdateCollections(key, entity);
        }

        public IObservable<IChangeSet<TEntity, TKey>> ConnectToChanges()
        {
            return _populatedEntities.Connect();
        }

        public IReadOnlyCollection<TEntity> GetCurrentEntities()
        {
            return _allEntities.Values;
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
                if (_allEntities.TryGetValue(key, out var existing))
                {
                    return existing;
                }

                var entity = _createEntityAction(key);
                _allEntities.Add(key, entity);
                return entity;
            }
        }

        protected TEntity TryGet(TKey key)
        {
            lock (_lock)
            {
                return _allEntities.TryGetValue(key, out var existing) ? existing : default(TEntity);
            }
        }

        private void UpdateCollections(TKey key, TEntity entity)
        {
            lock (_lock)
            {
                var isReferenced = _referenceCounts.IsReferenced(key);
                var isPopulated = !entity.IsEmpty;
                var isCurrentlyPopulatedButDisplayed = _populatedEntities.Lookup(key).HasValue;
                // Only a missing entity is added; an entity that is already in the cache and
                // changes again is not re-added here.
                if (isPopulated && !isCurrentlyPopulatedButDisplayed)
                {
                    _populatedEntities.AddOrUpdate(entity);
                }

                if (!isPopulated && isCurrentlyPopulatedButDisplayed)
                {
                    _populatedEntities.Remove(key);
                }

                // Example: a key with one outstanding reference and an empty entity stays in
                // _allEntities but not in the cache; when that reference is released its count
                // reaches zero, so the entity is removed and marked obsolete.
                if (!isReferenced && !isPopulated)
                {
                    _allEntities.Remove(key);
                    entity.SetObsolete();
                }
            }
        }

        public void Unload()
        {
            _referenceCounts.Clear();
            _allEntities.Clear();
            _populatedEntities.Clear();
        }
    }
}

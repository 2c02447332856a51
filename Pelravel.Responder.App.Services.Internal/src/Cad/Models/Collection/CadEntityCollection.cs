/*
 * Keeps one entity per key, created by the supplied factory on first request or DTO, and counts
 * how many references hold each key. After every reference release, DTO update or removal,
 * UpdateCollections checks the key again. Entities with data are published in the SourceCache
 * exposed by ConnectToChanges. Empty ones are withdrawn from it, and empty unreferenced ones are
 * discarded and marked obsolete.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;

public class CadEntityCollection<TEntity, TKey, TDto> : ICadEntityCollection<TEntity, TKey>
	where TEntity : CadSummarisedEntityBase<TKey, TDto>
	where TDto : AnnotatedCadDto
{
	private readonly Func<TKey, TEntity> _createEntityAction;
	private readonly Func<TDto, TKey> _dtoKeyExtractor;
	private readonly object _lock = new();
	private readonly ReferenceCounts<TKey> _referenceCounts = new();
	private readonly Dictionary<TKey, TEntity> _allEntities = new();
	/// <summary>
	/// Only entities with data appear here, while _allEntities also keeps empty ones that are still
	/// referenced.
	/// </summary>
	private readonly SourceCache<TEntity, TKey> _populatedEntities = new(entity => entity.Key);

	public CadEntityCollection(Func<TKey, TEntity> createEntityAction, Func<TDto, TKey> dtoKeyExtractor)
	{
		_createEntityAction = createEntityAction;
		_dtoKeyExtractor = dtoKeyExtractor;
	}

	public CadEntityReference<TEntity> GetReference(TKey key)
	{
		var entity = GetAndAddReference(key);
		// Disposing the returned reference lowers the count and re-checks the key against this
		// captured instance.
		return new CadEntityReference<TEntity>(entity, () => RemoveReference(key, entity));
	}

	private void RemoveReference(TKey key, TEntity entity)
	{
		lock (_lock)
		{
			if (!_allEntities.TryGetValue(key, out var current) || !ReferenceEquals(current, entity))
			{
				return;
			}

			_referenceCounts.Decrement(key);
			UpdateCollections(key, entity);
		}
	}

	protected internal void UpdateFromDto(TDto detailsDto)
	{
		var key = _dtoKeyExtractor(detailsDto);
		lock (_lock)
		{
			var entity = GetOrCreate(key);
			entity.UpdateFromDto(detailsDto);

			UpdateCollections(key, entity);
		}
	}

	protected internal void Remove(TKey key)
	{
		// May create an entity only to clear it; UpdateCollections then drops it again if nobody
		// references it.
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
		lock (_lock)
		{
			return _allEntities.Values.ToList();
		}
	}

	private TEntity GetAndAddReference(TKey key)
	{
		lock (_lock)
		{
			// Counting and lookup share one lock, so a concurrent UpdateCollections cannot discard
			// the entity between them.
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

			var newEntity = _createEntityAction(key);
			_allEntities.Add(key, newEntity);
			return newEntity;
		}
	}

	private void UpdateCollections(TKey key, TEntity entity)
	{
		lock (_lock)
		{
			var isReferenced = _referenceCounts.IsReferenced(key);
			var hasData = !entity.IsEmpty;
			var isShownInPopulatedEntities = _populatedEntities.Lookup(key).HasValue;

			// The cache is touched only when the entity moves between empty and populated, so
			// later DTO updates to an entity already shown emit no change set here.
			if (hasData && !isShownInPopulatedEntities)
			{
				_populatedEntities.AddOrUpdate(entity);
			}
			else if (!hasData && isShownInPopulatedEntities)
			{
				_populatedEntities.Remove(key);
			}

			// Example: a reference is released while the entity still has data, so it stays in
			// both collections until a Remove empties it, and only then is it dropped.
			if (!isReferenced && !hasData)
			{
				_allEntities.Remove(key);
				entity.SetObsolete();
			}
		}
	}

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

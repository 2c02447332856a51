/*
 * The merge and edit operations of BaseSubModelCollection: a batch of server records is merged
 * by key (new keys are created, known keys updated and, when asked, keys no longer sent are
 * removed), single records are added or updated, and entries are removed or cleared. Each change
 * raises CollectionChanged once, after the update has concluded.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Shared.Models.SubModelCollection;

public abstract partial class BaseSubModelCollection<TRoot, TParent, TKey, TValueInterface, TValueImplementation, TContext>
{
	/// <summary>
	/// A null batch counts as empty, so with deleteUnknown set it removes every entry. Models for
	/// keys already present are updated in place and raise no event. Only additions and removals
	/// are reported.
	/// </summary>
	private void UpdateFromDtos<TDto>(
			IEnumerable<TDto>? dtos,
			Func<TDto, TKey> toKey,
			Action<TValueImplementation, TDto, TContext> existingUpdater,
			Func<TDto, TContext, TValueImplementation> newCreator,
			bool deleteUnknown,
			TContext updateContext)
	{
		var addedSubModels = new List<KeyValuePair<TKey, TValueInterface>>();
		var removedSubModels = new List<KeyValuePair<TKey, TValueInterface>>();
		var processedModels = new HashSet<TKey>();

		// A key repeated within one batch is created on its first occurrence and then updated on
		// its second, because by then it is already in _subModels.
		foreach (var dto in dtos ?? [])
		{
			var key = toKey(dto);
			processedModels.Add(key);
			if (_subModels.TryGetValue(key, out var existingModel))
			{
				existingUpdater(existingModel, dto, updateContext);
			}
			else
			{
				var model = newCreator(dto, updateContext);
				_subModels.Add(key, model);
				addedSubModels.Add(new KeyValuePair<TKey, TValueInterface>(key, model));
			}
		}

		if (deleteUnknown)
		{
			// The ToList snapshot means the dictionary is not changed while its key set is still
			// being enumerated. For example, with stored keys A, B and C and a batch holding only
			// B, A and C are removed.
			foreach (var key in _subModels.Keys.Except(processedModels).ToList())
			{
				_subModels.Remove(key, out var removed);
				(removed as IDisposable)?.Dispose();
				removedSubModels.Add(new KeyValuePair<TKey, TValueInterface>(key, removed!));
			}
		}

		FireCollectionChanged(addedSubModels, removedSubModels, updateContext);
	}

	protected void AddOrUpdate<TDto>(
			TDto dto,
			Func<TDto, TKey> dtoToKey,
			Action<TValueImplementation, TDto, TContext> updateExistingModel,
			Func<TDto, TKey, TContext, TValueImplementation> createNewModel,
			TContext updateContext)
	{
		var key = dtoToKey(dto);
		// Updating an existing model returns early without an event. Only a newly created model is
		// reported.
		if (_subModels.TryGetValue(key, out var existingModel))
		{
			updateExistingModel(existingModel, dto, updateContext);
			return;
		}

		var model = createNewModel(dto, key, updateContext);
		_subModels.Add(key, model);
		FireCollectionChanged([new KeyValuePair<TKey, TValueInterface>(key, model)], [], updateContext);
	}

	public void Clear(TContext updateContext)
	{
		// The pairs are copied before clearing so the event can still report what was removed. On
		// an empty collection nothing fires.
		var removedSubModels = _subModels.Select(pair => new KeyValuePair<TKey, TValueInterface>(pair.Key, pair.Value)).ToList();
		_subModels.Clear();
		FireCollectionChanged([], removedSubModels, updateContext);
	}

	public bool Remove(TKey key, TContext updateContext)
	{
		// Returns false and raises no event when the key is not present.
		if (!_subModels.Remove(key, out var removed))
		{
			return false;
		}

		FireCollectionChanged([], [new KeyValuePair<TKey, TValueInterface>(key, removed)], updateContext);
		return true;
	}

	private void FireCollectionChanged(List<KeyValuePair<TKey, TValueInterface>> added,
		List<KeyValuePair<TKey, TValueInterface>> removed, TContext updateContext)
	{
		// Skips the event when both lists are empty. Otherwise the update context delivers it with
		// _parent as sender.
		if (added.Count > 0 || removed.Count > 0)
		{
			updateContext.FireEventPostUpdate(CollectionChanged, _parent, new SubModelsChangedArgs<TKey, TValueInterface>(added, removed));
		}
	}
}

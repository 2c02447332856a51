/*
 * Carries the key/value pairs that one change added to or removed from a sub-model collection. It
 * exposes them whole or projected to keys or values.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Shared.Models.SubModelCollection;

public class SubModelsChangedArgs<TKey, TValue>
	: ISubModelsChangedArgs<TKey, TValue>
{
	private readonly IReadOnlyCollection<KeyValuePair<TKey, TValue>> _added;
	private readonly IReadOnlyCollection<KeyValuePair<TKey, TValue>> _removed;

	public SubModelsChangedArgs(
		IReadOnlyCollection<KeyValuePair<TKey, TValue>> added,
		IReadOnlyCollection<KeyValuePair<TKey, TValue>> removed)
	{
		_added = added;
		_removed = removed;
	}

	public IEnumerable<KeyValuePair<TKey, TValue>> Added => _added;
	public IEnumerable<KeyValuePair<TKey, TValue>> Removed => _removed;

	/// <summary>
	/// These projections are lazy LINQ queries over the stored collections, so they run again on
	/// each enumeration.
	/// </summary>
	public IEnumerable<TKey> AddedKeys => _added.Select(p => p.Key);
	public IEnumerable<TKey> RemovedKeys => _removed.Select(p => p.Key);

	public IEnumerable<TValue> AddedValues => _added.Select(p => p.Value);
	public IEnumerable<TValue> RemovedValues => _removed.Select(p => p.Value);
}

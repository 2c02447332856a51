/*
 * Keeps one parent's child models in a dictionary keyed by TKey, and reads it only under the Lock
 * inherited from the base model. Readers get copied lists rather than live views. Server records
 * are merged through two entry points that forward to one shared overload and differ only in the
 * flag they pass: true from UpdateFromDtos and false from UpdateFromDtosWithoutDelete.
 * CollectionChanged carries ISubModelsChangedArgs that describe the added and removed pairs.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.App.Services.Internal.Shared.Models.SubModelCollection;

public abstract partial class BaseSubModelCollection<TRoot, TParent, TKey, TValueInterface, TValueImplementation, TContext>
		: BaseCadSubModel<TRoot>, ISubModelCollection<TParent, TKey, TValueInterface>
		where TValueImplementation : TValueInterface
		where TRoot : IRootModel
		where TContext : IUpdateContext<TContext>
{
	private readonly TParent _parent;

	/// <summary>
	/// Each key maps to at most one sub-model, and every member shown here reads it only inside
	/// Lock.
	/// </summary>
	private readonly Dictionary<TKey, TValueImplementation> _subModels = new();

	public event EventListener<ISubModelsChangedArgs<TKey, TValueInterface>, TParent>? CollectionChanged;

	protected BaseSubModelCollection(TParent parent, TRoot root)
			: base(root)
	{
		_parent = parent;
	}

	public TParent Parent => _parent;

	public int Count
	{
		get
		{
			using (Lock.EnterScope())
			{
				return _subModels.Count;
			}
		}
	}

	public IReadOnlyCollection<TValueInterface> Values
	{
		get
		{
			using (Lock.EnterScope())
			{
				// The list is copied inside the lock, so callers can enumerate it after the lock
				// is released without seeing later updates. OfType also skips any null values.
				return _subModels.Values.OfType<TValueInterface>().ToList();
			}
		}
	}

	public IReadOnlyCollection<TValueImplementation> ValuesInternal
	{
		get
		{
			using (Lock.EnterScope())
			{
				// This is the same snapshot as Values, but typed as the implementation for
				// internal callers.
				return _subModels.Values.ToList();
			}
		}
	}

	protected void UpdateFromDtos<TDto>(
			IEnumerable<TDto> dtos,
			Func<TDto, TKey> toKey,
			Action<TValueImplementation, TDto, TContext> existingUpdater,
			Func<TDto, TContext, TValueImplementation> newCreator,
			TContext updateContext)
		=> UpdateFromDtos(
			dtos,
			toKey,
			existingUpdater,
			newCreator,
			true,
			updateContext);

	protected void UpdateFromDtosWithoutDelete<TDto>(
			IEnumerable<TDto> dtos,
			Func<TDto, TKey> toKey,
			Action<TValueImplementation, TDto, TContext> existingUpdater,
			Func<TDto, TContext, TValueImplementation> newCreator,
			TContext updateContext)
		=> UpdateFromDtos(
			dtos,
			toKey,
			existingUpdater,
			newCreator,
			false,
			updateContext);
}

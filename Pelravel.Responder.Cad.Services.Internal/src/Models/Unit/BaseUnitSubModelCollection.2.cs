/*
 * Sub-model collections rooted at a unit. Unit exposes Root under a unit-specific name, and the
 * second class covers collections whose parent is the unit itself.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.SubModelCollection;
using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
	public abstract class BaseUnitSubModelCollection<TParent, TKey, TValueInterface, TValueImplementation>
		: BaseSubModelCollection<ICadUnitInternal, TParent, TKey, TValueInterface, TValueImplementation>
		where TValueImplementation : TValueInterface
	{
		protected BaseUnitSubModelCollection(TParent parent, ICadUnitInternal root) : base(parent, root)
		{
		}

		protected ICadUnitInternal Unit => Root;
	}

	public abstract class BaseUnitSubModelCollection<TKey, TValueInterface, TValueImplementation>
		: BaseUnitSubModelCollection<ICadUnit, TKey, TValueInterface, TValueImplementation>
		where TValueImplementation : TValueInterface
	{
		/// <summary>
		/// The unit is both parent and root here, so it is passed to the base constructor twice.
		/// </summary>
		protected BaseUnitSubModelCollection(ICadUnitInternal parent) : base(parent, parent)
		{
		}
	}
}

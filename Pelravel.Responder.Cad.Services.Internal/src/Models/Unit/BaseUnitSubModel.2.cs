/*
 * A sub-model rooted at a unit. Unit exposes the base class's Root under a unit-specific name.
 */
using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
	public class BaseUnitSubModel : BaseCadSubModel<ICadUnitInternal>
	{
		public BaseUnitSubModel(ICadUnitInternal root) : base(root)
		{
		}

		protected ICadUnitInternal Unit => Root;
	}
}

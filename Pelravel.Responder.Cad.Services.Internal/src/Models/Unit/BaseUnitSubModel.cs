/*
 * Base for objects owned by a unit, where Unit returns the base class's Root typed as
 * ICadUnitInternal.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.SubModel;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    public class BaseUnitSubModel : BaseCadSubModel<ICadUnitInternal>
    {
        public BaseUnitSubModel(ICadUnitInternal root)
            : base(root)
        {
        }

        protected ICadUnitInternal Unit => Root;
    }
}

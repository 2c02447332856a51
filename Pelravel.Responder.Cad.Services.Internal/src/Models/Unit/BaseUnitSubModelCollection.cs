/*
 * Base classes for keyed collections owned by a unit, built on BaseSubModelCollection with
 * ICadUnitInternal as root and exposing that root as Unit. The second form is for collections
 * whose parent is the unit itself, so its single constructor argument is passed as both parent and
 * root.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.SubModelCollection;
using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    public abstract class BaseUnitSubModelCollection<TParent, TKey, TValueInterface, TValueImplementation> :
        BaseSubModelCollection<ICadUnitInternal, TParent, TKey, TValueInterface, TValueImplementation>
        where TValueImplementation : TValueInterface
    {
        protected BaseUnitSubModelCollection(TParent parent, ICadUnitInternal root)
            : base(parent, root)
        {
        }

        protected ICadUnitInternal Unit => Root;
    }

    public abstract class BaseUnitSubModelCollection<TKey, TValueInterface, TValueImplementation> :
        BaseUnitSubModelCollection<ICadUnit, TKey, TValueInterface, TValueImplementation>
        where TValueImplementation : TValueInterface
    {
        protected BaseUnitSubModelCollection(ICadUnitInternal parent)
            : base(parent, parent)
        {
        }
    }
}

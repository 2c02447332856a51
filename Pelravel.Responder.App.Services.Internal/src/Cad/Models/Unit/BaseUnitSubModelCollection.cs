/*
 * Base for keyed collections of unit sub-models. It fixes the root type to the unit and the update
 * context to ICadUpdateContext, and exposes that root as Unit. The three-argument form is for
 * top-level collections whose parent is the public unit.
 */
using Pelravel.Responder.App.Services.Internal.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public abstract class BaseUnitSubModelCollection<TParent, TKey, TValueInterface, TValueImplementation>
    : BaseSubModelCollection<ICadUnitInternal, TParent, TKey, TValueInterface, TValueImplementation, ICadUpdateContext>
    where TValueImplementation : TValueInterface
{
    protected BaseUnitSubModelCollection(TParent parent, ICadUnitInternal root)
        : base(parent, root)
    {
    }

    protected ICadUnitInternal Unit => Root;
}

public abstract class BaseUnitSubModelCollection<TKey, TValueInterface, TValueImplementation>
    : BaseUnitSubModelCollection<Pelravel.Responder.App.Services.Cad.Models.Unit.ICadUnit, TKey, TValueInterface, TValueImplementation>
    where TValueImplementation : TValueInterface
{
    /// <summary>
    /// The same unit object is passed as both parent and root.
    /// </summary>
    protected BaseUnitSubModelCollection(ICadUnitInternal parent)
        : base(parent, parent)
    {
    }
}

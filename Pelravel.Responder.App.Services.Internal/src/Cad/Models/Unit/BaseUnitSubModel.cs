/*
 * Base for single sub-models of a unit, exposing the root unit as Unit.
 */
namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class BaseUnitSubModel : BaseCadSubModel<ICadUnitInternal>
{
    public BaseUnitSubModel(ICadUnitInternal root)
        : base(root)
    {
    }

    protected ICadUnitInternal Unit => Root;
}

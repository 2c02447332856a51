/*
 * Calculation behaviour for primitive fields that adds nothing beyond storing and clearing the
 * node.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public class BaseCalculationBehaviour : BaseBehaviour<IInternalPrimitiveField>, ICalculationBehaviour
    {
    }
}

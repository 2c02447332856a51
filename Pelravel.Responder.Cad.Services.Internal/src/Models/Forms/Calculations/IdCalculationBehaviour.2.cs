/*
 * Gives an unpopulated field a new GUID string on activation. A field that already holds a value
 * keeps it across later activations.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations;

public class IdCalculationBehaviour : BaseCalculationBehaviour
{
    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        if (!node.IsPopulated)
        {
            node.SetValueFromCalculation(Guid.NewGuid().ToString(), context);
        }
    }
}

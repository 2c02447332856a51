/*
 * Gives an empty field a new random GUID string as its calculated value at activation. A field
 * that already holds a value keeps it, so the id stays the same when the behaviour is activated
 * again.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using System;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;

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

/*
 * Calculation behaviour that, each time it is activated, sets a primitive field's value to the
 * fixed id given at construction. Deactivating and disposing do nothing.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission
{
    public class IdValueBehaviour : ICalculationBehaviour
    {
        private readonly string _id;

        public IdValueBehaviour(string id)
        {
            _id = id;
        }

        public void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
        {
            // The value goes through the calculation path with the caller's update context, and
            // the same id is written on every activation.
            node.SetValueFromCalculation(_id, context);
        }

        public void Deactivate()
        {
        }

        public void Dispose()
        {
        }
    }
}

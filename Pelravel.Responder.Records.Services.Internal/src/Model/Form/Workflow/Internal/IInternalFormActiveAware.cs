/*
 * Activate and Deactivate hooks, each of which receives the form update context.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal
{
    public interface IInternalFormActiveAware
    {
        void Activate(IFormUpdateContext context);
        void Deactivate(IFormUpdateContext context);
    }
}

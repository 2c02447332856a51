/*
 * Lets a form part react when its form is activated or deactivated, and both calls take the update
 * context. By contrast, IInternalFormMetaData.Deactivate takes no context.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal
{
    public interface IInternalFormActiveAware
    {
        /// <summary>
        /// Called when the form is activated
        /// </summary>
        /// <param name="context"></param>
        void Activate(IFormUpdateContext context);

        /// <summary>
        /// Called when the form is deactivated
        /// </summary>
        /// <param name="context"></param>
        void Deactivate(IFormUpdateContext context);
    }
}

using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal
{
    /// <summary>
    /// Internal API, not thread safe
    /// </summary>
    public interface IInternalEntityWorkflowMonitor : IEntityWorkflowMonitor
    {
        /// <summary>
        /// Fires immediately on changes to the underlying workflow, but not saved in the form.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext, MasterEntity> InternalStateChanged;
    }
}

/*
 * Extends the form entity workflow monitor so that internal listeners can register or unregister
 * for any number of master entities, passed as a params array.
 */
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal
{
    public interface IInternalFormEntityWorkflowMonitor : IFormEntityWorkflowMonitor
    {
        void RegisterInternalListener(IInternalEntityWorkflowChangeListener listener,
            params MasterEntity[] entities);

        void UnRegisterInternalListener(IInternalEntityWorkflowChangeListener listener,
            params MasterEntity[] entities);
    }
}

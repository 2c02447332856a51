using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal
{
    /// <summary>
    /// Internal API, not thread safe
    /// </summary>
    public interface IInternalFormEntityWorkflowMonitor : IFormEntityWorkflowMonitor
    {
        /// <summary>
        /// Registers a listener that can receive notifications at the entity workflow level
        /// </summary>
        /// <param name="listener">An object to receive notifications</param>
        /// <param name="entities">The MasterEntitys to watch, or null to watch all of them</param>
        /// <exception cref="ArgumentNullException">listener is null</exception>
        public void RegisterInternalListener(IInternalEntityWorkflowChangeListener listener, params MasterEntity[] entities);

        /// <summary>
        /// Unregisters a listener so it no longer receives notifications at the entity workflow level
        /// </summary>
        /// <param name="listener">An object to no longer receive notifications</param>
        /// <param name="entities">The MasterEntitys to unwatch, or null to unwatch all of them</param>
        /// <exception cref="ArgumentNullException">listener is null</exception>
        /// <exception cref="ArgumentException">Listener not registered for specified roles</exception>
        public void UnRegisterInternalListener(IInternalEntityWorkflowChangeListener listener, params MasterEntity[] entities);
    }
}

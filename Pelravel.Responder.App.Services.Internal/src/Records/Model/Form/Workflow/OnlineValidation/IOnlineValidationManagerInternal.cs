/*
 * Drives online validation for one form. It is told when the form is edited and when a validation
 * retrieval starts, is cancelled or fails, and it applies the server's FormValidationResponse.
 * Each of these steps takes the update context, and StateChangedInternal reports changes with that
 * context.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation
{
    public interface IOnlineValidationManagerInternal : IOnlineValidationManager, IParameterized<IFormInternal>
    {
        event InternalUpdateEvent<IFormUpdateContext> StateChangedInternal;

        /// <summary>
        /// The status of the retrieval process
        /// </summary>
        ValidationRetrievalStatus RetrievalStatus { get; }

        void NotifyFormEdited(IFormUpdateContext context);
        void NotifyValidationRetrievalStarting(IFormUpdateContext context);
        void NotifyValidationRetrievalCancelled(IFormUpdateContext context);
        void NotifyValidationRetrievalError(IFormUpdateContext context);
        void UpdateFromServer(FormValidationResponse response, IFormUpdateContext context);
    }
}

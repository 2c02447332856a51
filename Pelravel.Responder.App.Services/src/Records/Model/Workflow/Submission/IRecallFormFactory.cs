/*
 * Builds the form used for a recall from the gateway's WorkflowControl description.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public interface IRecallFormFactory
{
    IRecallForm CreateForm(WorkflowControl workflowControl);
}

/*
 * Defines a workflow action whose display label comes from the server.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public interface IServerConfiguredWorkflowAction : IWorkflowAction
{
    string ServerLabel { get; }
}

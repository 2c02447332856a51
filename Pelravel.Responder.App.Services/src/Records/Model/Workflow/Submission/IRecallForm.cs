/*
 * The form that a user fills to ask for a submitted form back.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public interface IRecallForm : IWorkflowForm;

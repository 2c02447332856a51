/*
 * The form that a user fills to submit a form into its workflow.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public interface ISubmissionForm : IWorkflowForm;

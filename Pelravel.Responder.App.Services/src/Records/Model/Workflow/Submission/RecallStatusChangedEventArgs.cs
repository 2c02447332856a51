/*
 * Event data for a change of a form's recall status.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public class RecallStatusChangedEventArgs(string? formId, RecallStatus status) : EventArgs
{
	public string? FormId { get; } = formId;

	public RecallStatus Status { get; } = status;
}

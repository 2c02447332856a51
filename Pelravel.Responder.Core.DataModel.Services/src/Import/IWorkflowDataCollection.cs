/*
 * Read-only list of workflow data entries supplied for form import.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Import;

public interface IWorkflowDataCollection
{
	IReadOnlyList<IWorkflowData> WorkflowData { get; }
}

/*
 * Pairs a form's client state with whether the form is currently read-only.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Workflow;

public interface IWorkflowState
{
    ClientFormState State { get; }
    bool IsReadOnly { get; }
}

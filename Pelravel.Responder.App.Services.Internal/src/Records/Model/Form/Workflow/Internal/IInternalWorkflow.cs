/*
 * Combines the public workflow with initialization, activation and disposal hooks, and links it to
 * its IFormInternal.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal
{
    /// <summary>
    /// An internal workflow that provides a view but cannot be modified.
    /// </summary>
    public interface IInternalWorkflow : Responder.App.Services.Records.Model.Workflow.IWorkflow, IInternalFormInitializeAware, IInternalFormActiveAware
    {
        IFormInternal Form { get; }
    }

}

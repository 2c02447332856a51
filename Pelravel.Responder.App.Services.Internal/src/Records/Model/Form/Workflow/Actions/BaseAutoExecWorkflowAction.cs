/*
 * Base for workflow actions that run without user input: it stores the form passed to Initialize
 * for subclasses to read through Form, and supplies empty overridable hooks for activation,
 * deactivation, state entry, state leave and disposal. Initialize must run before Form is read, as
 * the field starts out null.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;

/// <summary>
/// Base class for automatic execution workflow actions (that fire without user input)
/// </summary>
public abstract class BaseAutoExecWorkflowAction : IInternalAutoExecuteWorkflowAction, IInternalWorkflowStateAware
{
    private IFormInternal _form = null!;

    /// <summary>
    /// Gets the relevant form
    /// </summary>
    protected IFormInternal Form => _form;

    /// <inheritdoc />
    public virtual void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        _form = form;
    }

    /// <inheritdoc />
    public virtual void Activate(IFormUpdateContext context)
    {
    }

    /// <inheritdoc />
    public virtual void Deactivate(IFormUpdateContext context)
    {
    }

    /// <inheritdoc />
    public virtual void OnStateEnter(IFormUpdateContext context)
    {
    }

    /// <inheritdoc />
    public virtual void OnStateLeave(IFormUpdateContext context)
    {
    }

    /// <inheritdoc />
    public virtual void Dispose()
    {
    }
}

/*
 * Base for form actions: it keeps the form passed to Initialize, can always execute unless a
 * subclass overrides CanExecute, and raises StateChanged whenever the form's workflow state is
 * entered or left. RaiseStateChanged invokes handlers at once, while RaiseStateChangedPostUpdate
 * hands the event to the update context's FireEventPostUpdate.
 */
using System;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;

public abstract class BaseFormAction : IInternalStateAwareFormAction
{
    private IFormInternal _form = null!;

    /// <summary>
    /// Gets the relevant form
    /// </summary>
    protected IFormInternal Form => _form;

    /// <inheritdoc />
    public event EventHandler? StateChanged;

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
    public virtual bool CanExecute()
    {
        // Wrapping actions combine this default with the wrapped action's own result.
        return true;
    }

    /// <summary>
    /// Raises the state changed event
    /// </summary>
    protected void RaiseStateChanged()
    {
        StateChanged?.Invoke(this, EventArgs.Empty);
    }

    protected void RaiseStateChangedPostUpdate(IFormUpdateContext context)
    {
        context.FireEventPostUpdate(StateChanged, this);
    }

    /// <inheritdoc />
    public virtual void Dispose()
    {
    }

    /// <inheritdoc />
    public virtual void OnStateEnter(IFormUpdateContext context)
    {
        // Overrides that skip this base call stop listeners from hearing that the action's
        // availability may have changed with the state.
        RaiseStateChangedPostUpdate(context);
    }

    /// <inheritdoc />
    public virtual void OnStateLeave(IFormUpdateContext context)
    {
        RaiseStateChangedPostUpdate(context);
    }
}

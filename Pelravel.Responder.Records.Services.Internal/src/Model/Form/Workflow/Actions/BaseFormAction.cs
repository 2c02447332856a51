/*
 * Base for form actions whose availability depends on the workflow state. It stores the form at
 * Initialize and exposes a parameterless CanExecute that opens a form edit to get an update
 * context for the subclass check. Entering or leaving a state queues a StateChanged notification
 * on the update context, so listeners re-query availability.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public abstract class BaseFormAction : IInternalStateAwareFormAction
{
    private IFormInternal _form;

    public event EventHandler StateChanged;

    public IFormInternal Form => _form;

    public virtual void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        _form = form;
    }

    public virtual void Activate(IFormUpdateContext context)
    {
    }

    public virtual void Deactivate(IFormUpdateContext context)
    {
    }

    /// <summary>
    /// The result is read from a captured local after Edit returns, so it is true only if Edit ran
    /// the delegate before returning and the subclass check passed; otherwise it stays false.
    /// </summary>
    public bool CanExecute()
    {
        bool canExecute = false;
        Form.Edit(context => { canExecute = CanExecute(context); });

        return canExecute;
    }

    protected abstract bool CanExecute(IFormUpdateContext context);

    protected void RaiseStateChanged()
    {
        StateChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Hands the event and this sender to the context to fire post-update, unlike
    /// RaiseStateChanged, which invokes handlers at once.
    /// </summary>
    protected void RaiseStateChangedPostUpdate(IFormUpdateContext context)
    {
        context.FireEventPostUpdate(StateChanged, this);
    }

    public virtual void Dispose()
    {
    }

    public virtual void OnStateEnter(IFormUpdateContext context)
    {
        RaiseStateChangedPostUpdate(context);
    }

    public virtual void OnStateLeave(IFormUpdateContext context)
    {
        RaiseStateChangedPostUpdate(context);
    }
}

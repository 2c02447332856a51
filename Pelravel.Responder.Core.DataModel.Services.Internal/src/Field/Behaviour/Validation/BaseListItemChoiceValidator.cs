/*
 * Validates a field against a value held in a separate list item, keeping that current value and
 * its listeners in step with the field. Activate hooks the field's value-change event. Activation
 * and each later change both rebuild the current value and its listeners. GetIssue then passes the
 * most recently captured value to the subclass's three-argument GetIssue.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public abstract partial class BaseListItemChoiceValidator<TField, TData> : BaseSingleIssueValidator<TField> where TField : IInternalField
{
    protected BaseListItemChoiceValidator(ICultureService cultureService) : base(cultureService)
    {
    }
    
    private TData? _currentValue;
    protected abstract void DetachListeners(TData currentValue, InternalUpdateEvent<IFormUpdateContext> listener);
    protected abstract void AttachListeners(TData currentValue, InternalUpdateEvent<IFormUpdateContext> listener);

    protected abstract TData? GetCurrentValue(TField field);

    protected abstract IIssue? GetIssue(TField field, TData? currentValue, IFormUpdateContext context);

    public override void Activate(TField field, IFormUpdateContext context)
    {
        base.Activate(field, context);
        field.InternalValueChanged += FieldOnInternalValueChanged;
        SetupCurrentValueAndListeners(Node);
    }

    private void FieldOnInternalValueChanged(IFormUpdateContext context)
    {
        // Changes that arrive while Node is null are ignored, so the captured value stays as it
        // was.
        if (Node != null)
        {
            SetupCurrentValueAndListeners(Node);
        }
    }

    protected override IIssue? GetIssue(TField field, IFormUpdateContext context)
    {
        return GetIssue(field, _currentValue, context);
    }
}

/*
 * Validates a list-item choice field by looking at its currently selected choice object. The
 * listener hooks tie the base class's update listener to that choice's InternalValidityChanged
 * event, and the base decides when to attach and detach them. Both failure cases produce the same
 * unrepresentable-value message.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;
using Resources = Pelravel.Responder.Core.DataModel.Services.Properties.Resources;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class ListItemChoiceValidator
    : BaseListItemChoiceValidator<ListItemChoiceField, ListItemChoiceValue>
{
    public ListItemChoiceValidator(ICultureService cultureService)
        : base(cultureService)
    {
    }

    protected override void DetachListeners(
        ListItemChoiceValue currentValue,
        InternalUpdateEvent<IFormUpdateContext> listener)
    {
        currentValue.InternalValidityChanged -= listener;
    }

    protected override void AttachListeners(
        ListItemChoiceValue currentValue,
        InternalUpdateEvent<IFormUpdateContext> listener)
    {
        currentValue.InternalValidityChanged += listener;
    }

    protected override ListItemChoiceValue GetCurrentValue(ListItemChoiceField field)
    {
        return field.SelectedChoice;
    }

    protected override IIssue GetIssue(
        ListItemChoiceField field,
        ListItemChoiceValue currentValue,
        IFormUpdateContext context)
    {
        // A selected choice whose IsValidValue is false is reported first.
        if (currentValue != null && !currentValue.IsValidValue)
        {
            return Issue.ClientRule(CreateInvalidMessage());
        }

        // No selected choice combined with a non-empty stored Value is also an issue. A null or
        // empty Value with no choice passes, and so does a valid selected choice.
        if (currentValue == null && !string.IsNullOrEmpty(field.Value))
        {
            return Issue.ClientRule(CreateInvalidMessage());
        }

        return null;
    }

    private LocaleAwareResource CreateInvalidMessage()
    {
        return new LocaleAwareResource(CultureService, () => Resources.DataModel_UnrepresentableValue);
    }
}

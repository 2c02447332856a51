/*
 * Validates a multiselect list-item choice field by looking for selected values whose IsValidValue
 * is false. It raises a client-rule issue naming the first such value. The base class drives it
 * through hooks: GetCurrentValue takes a snapshot of the selection, and AttachListeners and
 * DetachListeners subscribe the given listener to each value's InternalValidityChanged event.
 * GetIssue then inspects the snapshot.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Title;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class MultiselectListItemChoiceValidator
    : BaseListItemChoiceValidator<
        MultiselectListItemChoiceField,
        ICollection<ListItemChoiceValue>
    >
{
    public MultiselectListItemChoiceValidator(ICultureService cultureService)
        : base(cultureService) { }

    protected override void AttachListeners(
        ICollection<ListItemChoiceValue> currentValue,
        InternalUpdateEvent<IFormUpdateContext> listener
    )
    {
        // Each selected value's validity event is subscribed, so a value turning valid or invalid
        // reaches the listener.
        currentValue.ForEach(x => x.InternalValidityChanged += listener);
    }

    protected override void DetachListeners(
        ICollection<ListItemChoiceValue> currentValue,
        InternalUpdateEvent<IFormUpdateContext> listener
    )
    {
        // Removal only works on the same value objects and the same listener that were attached.
        // Any value left out keeps its handler subscribed.
        currentValue.ForEach(x => x.InternalValidityChanged -= listener);
    }

    protected override ICollection<ListItemChoiceValue> GetCurrentValue(
        MultiselectListItemChoiceField field
    )
    {
        // Copies SelectedChoiceValues into a new collection. Later changes to the field's
        // selection then do not alter the snapshot the listeners were attached to.
        return [.. field.SelectedChoiceValues];
    }

    protected override IIssue GetIssue(
        MultiselectListItemChoiceField field,
        ICollection<ListItemChoiceValue> currentValue,
        IFormUpdateContext context
    )
    {
        // An empty collection, or one where every value is valid, ends with null: no issue.
        var firstInvalidValue = currentValue.FirstOrDefault(x => !x.IsValidValue);

        if (firstInvalidValue is not null)
        {
            // The title is built from FormatMessage and the invalid value, not from a fixed
            // string.
            return Issue.ClientRule(new FormattingFormTitle(FormatMessage, firstInvalidValue));
        }

        return null;
    }

    private string FormatMessage(string invalidValue)
    {
        // Uses the same resource text as the code-based multiselect choice validation.
        return string.Format(Resources.DataModel_InvalidMultiselectChoice_InvalidChoice, invalidValue);
    }
}

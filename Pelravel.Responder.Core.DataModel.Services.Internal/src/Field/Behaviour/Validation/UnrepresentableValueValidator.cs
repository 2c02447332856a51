/*
 * Raises an unrepresentable-value issue for any available field whose UnrepresentableValue holds
 * non-blank text.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class UnrepresentableValueValidator
    : BaseSingleIssueValidator<BaseField>
{
    public UnrepresentableValueValidator(ICultureService cultureService)
        : base(cultureService)
    {
    }

    protected override bool IsValidationRequired(BaseField field, IFormUpdateContext context)
    {
        // Fields that are not available are never checked.
        return field.IsAvailable;
    }

    protected override IIssue GetIssue(
        BaseField field,
        IFormUpdateContext context
    )
    {
        // Null, empty or whitespace-only text counts as no unrepresentable value.
        if (string.IsNullOrWhiteSpace(field.UnrepresentableValue))
        {
            return null;
        }

        // The message comes from the field's own GetParseFailedValidationMessage. It is passed as
        // a method group and is not evaluated here.
        return Issue.Unrepresentable(
            new LocaleAwareResource(CultureService, field.GetParseFailedValidationMessage)
        );
    }
}

/*
 * Reports a client-rule issue on a dependent choice field when the field holds a value, the base
 * class's dependency predicate is true and the parent field is a primitive field. The message
 * names the parent's label and its current display value. In every other case no issue is
 * returned.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;
using Resources = Pelravel.Responder.Core.DataModel.Services.Properties.Resources;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class DependentChoiceValidator : BaseDependentChoiceValidator<DependentChoiceField>
{
    public DependentChoiceValidator(
        ICultureService cultureService,
        IPredicateFactory predicateFactory,
        IChoiceFieldTypeSpec typeSpec,
        IDependentFieldSpec fieldSpec,
        IExpressionEvaluator expressionEvaluator)
        : base(cultureService, predicateFactory, typeSpec, fieldSpec, expressionEvaluator)
    {
    }

    protected override IIssue GetIssue(DependentChoiceField field, IFormUpdateContext context)
    {
        var parentField = GetParentField(field);
        // All three conditions must hold. A parent that is null or of another field type yields no
        // issue, even when the field is populated and the predicate is true.
        if (field.IsPopulated && DependencyPredicate.Value && parentField is IInternalPrimitiveField parentPrimitiveField)
        {
            // The parent's display value is read here, outside the message delegate, while its
            // label is read inside the delegate.
            var parentValue = parentPrimitiveField.ToDisplayValue();
            return Issue.ClientRule(
                new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidDependentField,
                    parentPrimitiveField.Label.Value,
                    parentValue)));
        }

        return null;
    }
}

/*
 * Reports a client-rule issue on a dependent multiselect choice field when the field holds a
 * value, the base class's dependency predicate is true and the parent is a choice field. The
 * message names the first selected code whose Id is not among the dependent codes of the parent's
 * current value, along with the parent's label and display value. Codes are shown using the
 * primary display setting from the type spec's code binding.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Resources = Pelravel.Responder.Core.DataModel.Services.Properties.Resources;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class DependentMultiselectChoiceValidator : BaseDependentChoiceValidator<DependentMultiselectChoiceField>
{
    public DependentMultiselectChoiceValidator(
        ICultureService cultureService,
        IPredicateFactory predicateFactory,
        IDependentMultiselectChoiceFieldTypeSpec typeSpec,
        IDependentFieldSpec fieldSpec,
        IExpressionEvaluator expressionEvaluator)
        : base(cultureService, predicateFactory, typeSpec, fieldSpec, expressionEvaluator)
    {
    }

    protected override IIssue GetIssue(DependentMultiselectChoiceField field, IFormUpdateContext context)
    {
        var parentField = GetParentField(field);
        if (field.IsPopulated && DependencyPredicate.Value && parentField is IChoiceField parentChoiceField)
        {
            var parentValue = parentChoiceField.ToDisplayValue();
            // Codes are checked in selection order. With parent dependent codes A and B and a
            // selection of A, C and D, the message names C.
            var codes = field.Value.ToNonNullList();
            var firstInvalidCode = codes.FirstOrDefault(
                x => !parentChoiceField.Value.DependentCodes.Contains(x.Id));
            return Issue.ClientRule(
                new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidMultiselectDependentField,
                    (ToDisplayValue(firstInvalidCode)),
                    parentChoiceField.Label.Value,
                    parentValue)));
        }

        return null;
    }

    private string ToDisplayValue(Code code)
    {
        // Which display value of the code is shown is decided by the code binding's PrimaryDisplay
        // setting.
        return code.GetPrimaryDisplayValue(TypeSpec.CodeBinding.PrimaryDisplay);
    }
}

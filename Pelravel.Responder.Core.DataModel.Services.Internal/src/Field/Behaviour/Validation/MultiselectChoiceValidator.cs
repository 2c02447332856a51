/*
 * Checks a multiselect choice field for selected codes that are InvalidCode entries, and fails on
 * the first one found. The error text is produced lazily through a LocaleAwareResource. It names
 * the invalid code by the display value that the type spec's code binding chooses.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class MultiselectChoiceValidator
    : BaseFieldTypeValidator<IInternalMultiselectChoiceField>
{
    private readonly IMultiselectChoiceFieldTypeSpec _typeSpec;

    public MultiselectChoiceValidator(
        ICultureService cultureService,
        IMultiselectChoiceFieldTypeSpec typeSpec
    )
        : base(cultureService)
    {
        _typeSpec = typeSpec;
    }

    protected override bool IsValidForType(
        IInternalMultiselectChoiceField field,
        IFormUpdateContext context,
        out IDynamicLabel errorMessage
    )
    {
        var codes = field.Value;
        // The codes go through ToNonNull before filtering. Only the first InvalidCode is reported,
        // so a selection with two invalid picks yields one message naming the earlier one.
        var firstInvalidCode = codes.ToNonNull()
            .OfType<InvalidCode>()
            .FirstOrDefault();
        errorMessage = null;
        // With no invalid code the method returns true and leaves the message null.
        if (firstInvalidCode is null)
        {
            return true;
        }

        // Formatting is put inside a lambda given to LocaleAwareResource with the culture service,
        // instead of being done here.
        errorMessage = new LocaleAwareResource(
            CultureService,
            () => string.Format(
                Resources.DataModel_InvalidMultiselectChoice_InvalidChoice,
                ToDisplayValue(firstInvalidCode)
            )
        );
        return false;
    }

    private string ToDisplayValue(InvalidCode code)
    {
        // The label comes from the code binding's PrimaryDisplay setting, not from the raw code.
        return code.GetPrimaryDisplayValue(_typeSpec.CodeBinding.PrimaryDisplay);
    }
}

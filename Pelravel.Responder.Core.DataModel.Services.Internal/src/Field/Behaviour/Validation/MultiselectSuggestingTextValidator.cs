/*
 * Applies the shared BaseTextValidator rules to each string in a field whose value is a sequence
 * of strings. Each item is checked by the base single-string rule. A failure is wrapped in a
 * message that names the failing item together with the base error.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class MultiselectSuggestingTextValidator<TField>
: BaseTextValidator<TField>
where TField : IInternalField, ISimpleValueSource<IEnumerable<string>>
{
    public MultiselectSuggestingTextValidator(
        ICultureService cultureService,
        ISharedTextFieldTypeSpec typeSpec
    )
        : base(cultureService, typeSpec) { }

    
    protected override IEnumerable<string> GetValues(TField field)
    {
        // The sequence is handed to the base unchanged, and the base checks each item through
        // IsValidString.
        return field.Value;
    }
    
    protected override bool IsValidString(string value, out IDynamicLabel errorMessage)
    {
        // This wraps the base check rather than replacing it. If item "abc" fails a length rule,
        // the message combines "abc" with the base message, and singleErrorMessage.Value is read
        // only when the label is formatted.
        if (base.IsValidString(value, out var singleErrorMessage))
        {
            errorMessage = null;
            return true;
        }
        errorMessage = new LocaleAwareResource(
            CultureService,
            () => string.Format(
                Resources.DataModel_InvalidMultiselectText_Item,
                value,
                singleErrorMessage.Value
            )
        );
        return false;
    }
}

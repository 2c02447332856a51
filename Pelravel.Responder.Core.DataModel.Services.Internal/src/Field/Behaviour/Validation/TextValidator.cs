/*
 * Applies the shared text rules to the single string value of a TextField.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class TextValidator : BaseTextValidator<TextField>
{
    public TextValidator(
        ICultureService cultureService,
        ISharedTextFieldTypeSpec typeSpec
    )
        : base(cultureService, typeSpec) { }

    protected override IEnumerable<string> GetValues(TextField field)
    {
        // The value is wrapped in a one-item collection because the base validates sequences. A
        // null value becomes a single null item.
        return [field.Value];
    }
}

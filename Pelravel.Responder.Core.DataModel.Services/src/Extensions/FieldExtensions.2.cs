/*
 * Validation helpers that test a primitive field's edit string against a predicate; email
 * delegates to EmailValidation.Validate.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Validation;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Extensions;

public static class FieldExtensions
{
    /// <summary>
    /// The predicate receives ToEditString(), the editable text, not the typed value.
    /// </summary>
    public static bool ContainsValidValue(this IPrimitiveField field, Func<string, bool> predicate)
    {
        var fieldString = field.ToEditString();
        return predicate(fieldString);
    }

    public static bool
        ContainsValidEmail(this IPrimitiveField field) => field.ContainsValidValue(EmailValidation.Validate);

    /// <summary>
    /// Any non-empty edit string passes, e.g. "abc" counts; no digit format is checked.
    /// </summary>
    public static bool
        ContainsValidTelephone(this IPrimitiveField field) => field.ContainsValidValue(x => !string.IsNullOrEmpty(x));
}

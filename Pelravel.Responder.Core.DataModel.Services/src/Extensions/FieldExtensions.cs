/*
 * Checks a primitive field by running a test on the text from ToEditString, so the check sees the
 * value as it would appear in an editor.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Validation;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Extensions;

public static class FieldExtensions
{
    public static bool ContainsValidValue(this IPrimitiveField field, Func<string, bool> predicate)
        => predicate(field.ToEditString());

    public static bool ContainsValidEmail(this IPrimitiveField field)
        => field.ContainsValidValue(EmailValidation.Validate);

    /// <summary>
    /// Any non-empty text passes; the number's format is not checked.
    /// </summary>
    public static bool ContainsValidTelephone(this IPrimitiveField field)
        => field.ContainsValidValue(x => !string.IsNullOrEmpty(x));
}

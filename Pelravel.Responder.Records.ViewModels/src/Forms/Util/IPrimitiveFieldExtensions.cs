/*
 * Builds a display view model for a primitive field from the Value of its label and the result of
 * its ToDisplayValue call.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;

namespace Pelravel.Responder.Records.ViewModels.Forms.Util;

public static class IPrimitiveFieldExtensions
{
    public static DisplayFieldViewModel ToDisplayFieldViewModel(this IPrimitiveField field)
    {
        return new DisplayFieldViewModel(field.Label.Value, field.ToDisplayValue());
    }
}

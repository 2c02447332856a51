/*
 * Converts a primitive form field into a display field view model holding its label and display
 * value.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Fields;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Util;

public static class IPrimitiveFieldExtensions
{
    public static DisplayFieldViewModel ToDisplayFieldViewModel(this Pelravel.Responder.Core.DataModel.Services.Form.Field.IPrimitiveField field) =>
        new(
            label: field.Label.Value,
            value: field.ToDisplayValue());
}

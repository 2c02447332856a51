/*
 * Derives a display title for a composite field: list items give their Title, record fields their
 * Label, and any other composite yields an empty string.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Extensions;

public static class ICompositeFieldExtensions
{
    public static string GetItemTitle(this ICompositeField field)
    {
        switch (field)
        {
            // Checked first, so a type that is both a list item and a record field returns its
            // Title.
            case IListFieldItem listFieldItem:
                return listFieldItem.Title.Value;
            case IRecordField recordField:
                return recordField.Label.Value;
            default:
                return string.Empty;
        }
    }
}

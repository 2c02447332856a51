/*
 * Picks a display title for a composite field from its concrete kind: a list item's title text,
 * else a record's label text, else an empty string. The list item case is tested first, so a field
 * that is both a list item and a record uses its title.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Extensions;

public static class ICompositeFieldExtensions
{
    /// <summary>
    /// Returns the title of the record or list field item.
    /// </summary>
    /// <returns>The title of the record or list field item, or <see cref="string.Empty"/> if neither is true.</returns>
    public static string GetItemTitle(this ICompositeField field)
    {
        return field switch
        {
            IListFieldItem listItem => listItem.Title.Value,
            IRecordField record => record.Label.Value,
            _ => string.Empty
        };
    }
}

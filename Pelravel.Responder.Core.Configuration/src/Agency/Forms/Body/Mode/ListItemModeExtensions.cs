/*
 * Maps a ListItemMode to the FormMode of the same name.
 */
using System;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

public static class ListItemModeExtensions
{
    public static FormMode ToFormMode(this ListItemMode itemMode)
    {
        // Only Required and Optional map; any other value throws ArgumentOutOfRangeException.
        return itemMode switch
        {
            ListItemMode.Required => FormMode.Required,
            ListItemMode.Optional => FormMode.Optional,
            _ => throw new ArgumentOutOfRangeException(nameof(itemMode), itemMode, null)
        };
    }
}

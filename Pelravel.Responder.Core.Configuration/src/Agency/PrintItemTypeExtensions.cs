/*
 * Maps a print item type to the config format string it supports: templates use "1.0.0", and
 * resources have none.
 */
using System;

namespace Pelravel.Responder.Core.Configuration.Models.Agency
{
    public static class PrintItemTypeExtensions
    {
        public static string ToSupportedFormat(this PrintItemType itemType)
        {
            switch (itemType)
            {
                case PrintItemType.Template:
                    return "1.0.0";

                case PrintItemType.Resource:
                    return null;

                default:
                    // Any other enum value, including an undefined cast, throws rather than
                    // returning a format.
                    throw new ArgumentOutOfRangeException(nameof(itemType), itemType, null);
            }
        }
    }
}

/*
 * Treats two objects as equal when the strings returned by their ToJsonString extension are
 * identical.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Json;

public class ObjectJsonUtils
{
    public static bool HaveSameJsonRepresentation(object? o1, object? o2)
    {
        // if both null, then equal
        if(o1 == null && o2 == null)
            return true;

        // if one null, then not
        if(o1 == null || o2 == null)
            return false;

        // Two nulls count as equal and one null as unequal; otherwise the two strings are compared
        // ordinally and exactly.
        return o1.ToJsonString() == o2.ToJsonString();
    }
}

/*
 * Compares two objects by the strings ToJsonString gives for them; two nulls match, and one null
 * never matches a non-null object.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.Json
{
    public class ObjectJsonUtils
    {
        public static bool HaveSameJsonRepresentation(object? o1, object? o2)
        {
            if (o1 is null && o2 is null) return true;
            if (o1 is null || o2 is null) return false;
            return o1.ToJsonString() == o2.ToJsonString();
        }
    }
}

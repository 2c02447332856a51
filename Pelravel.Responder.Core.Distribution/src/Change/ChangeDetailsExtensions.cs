/*
 * Read helpers over ChangeDetails: one tests for a delete, the other fetches a string from
 * AdditionalData.
 */
namespace Pelravel.Responder.Core.Distribution.Change
{
    public static class ChangeDetailsExtensions
    {
        public static bool IsDelete(this ChangeDetails details)
        {
            // A null Operation counts as not a delete.
            return details.Operation == ChangeOperation.DELETE;
        }

        public static string? GetAdditionalPropertyString(this ChangeDetails details, string key)
        {
            // Returns null when AdditionalData is absent, the key is missing, or the stored value
            // is not a string, for example a number.
            if (null != details.AdditionalData && details.AdditionalData.TryGetValue(key, out var additionalDataValue))
            {
                if (additionalDataValue is string stringValue)
                {
                    return stringValue;
                }
            }

            return null;
        }
    }
}

/*
 * Joins a collection of strings into one comma-separated string, returning null for a null or
 * empty collection. Values are joined exactly as given.
 */
namespace Pelravel.Responder.Infrastructure.Util.Parsing;

public static class MultiTextParsing
{
    public const char Separator = ',';

    /// <summary>
    /// Converts an <see cref="ICollection{String}"/> to
    /// comma separated values
    /// </summary>
    /// <param name="values">The values to convert</param>
    /// <returns>The converted string or <c>null</c> if <paramref name="values"/> is empty or <c>null</c></returns>
    public static string? FromMultiTextSeparatedValues(this ICollection<string>? values)
    {
        if (values == null) return null;
        // An existing array is used directly, and any other collection is copied into a new array
        // once. For example, ["a", "b"] becomes "a,b".
        var valuesArray = values as string[] ?? [.. values];
        if (valuesArray.Length == 0) return null;
        return string.Join(Separator, valuesArray);
    }
}

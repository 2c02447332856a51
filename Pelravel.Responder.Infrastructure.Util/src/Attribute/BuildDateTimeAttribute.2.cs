/*
 * An assembly-level attribute holding a build timestamp parsed from a string, with a helper that
 * reads it back from the calling assembly.
 */
using System.Globalization;
using System.Reflection;

namespace Pelravel.Responder.Infrastructure.Util.Attribute;

[AttributeUsage(AttributeTargets.Assembly)]
public class BuildDateTimeAttribute : System.Attribute
{
    public DateTimeOffset Date { get; }
    
    public BuildDateTimeAttribute(string date)
    {
        // A string that cannot be parsed leaves Date at default(DateTimeOffset) instead of
        // throwing.
        if (DateTimeOffset.TryParse(date, CultureInfo.InvariantCulture, out var dateTime))
        {
            Date = dateTime;
        }
    }
    
    public static DateTimeOffset? GetBuildDate()
    {
        // Yields null when the calling assembly has no such attribute.
        return (Assembly.GetCallingAssembly().GetCustomAttribute(typeof(BuildDateTimeAttribute)) as BuildDateTimeAttribute)?.Date;
    }
}

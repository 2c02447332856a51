/*
 * Assembly attribute holding a build time parsed with the invariant culture; text that cannot be
 * parsed leaves Date at its default.
 */
using System;
using System.Reflection;

namespace Pelravel.Responder.Infrastructure.Util.Attribute
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class BuildDateTimeAttribute : System.Attribute
    {
        public DateTimeOffset Date { get; }
        public BuildDateTimeAttribute(string date)
        {
            if(DateTimeOffset.TryParse(date, System.Globalization.CultureInfo.InvariantCulture, out var dValue))
            {
                Date = dValue;
            }
        }

        /// <summary>
        /// Reads the attribute from the calling assembly and returns null when that assembly has
        /// none.
        /// </summary>
        public static DateTimeOffset? GetBuildDate() => (Assembly.GetCallingAssembly().GetCustomAttribute(typeof(BuildDateTimeAttribute)) as BuildDateTimeAttribute)?.Date;
    }
}

/*
 * Holds one status report posted by the embedded page, deserialized by Json.NET from its JSON
 * string.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Video
{
    public class HtmlVideoStatus
    {
        /// <summary>
        /// Both times are in seconds and nullable; the player treats a missing value as zero.
        /// </summary>
        public double? currentTime { get; set; }
        public double? duration { get; set; }

        /// <summary>
        /// The state arrives as the enum name in text.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public HtmlVideoState state { get; set; }

        public override string ToString()
        {
            return $"Current Time: {FormatTime(currentTime)} / {FormatTime(duration)} - {state}";
        }

        /// <summary>
        /// Example: 75.5 becomes "01:15.50" and a missing value prints "_"; hours are not shown.
        /// </summary>
        private static string FormatTime(double? seconds)
        {
            if (!seconds.HasValue)
            {
                return "_";
            }

            return TimeSpan.FromSeconds(seconds.Value).ToString(@"mm\:ss\.ff");
        }
    }
}

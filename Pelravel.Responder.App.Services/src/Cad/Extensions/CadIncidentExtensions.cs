/*
 * Helpers over incidents: a shared fallback map icon, a case-insensitive test for the closed
 * status category, a relationship test and a short display number.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.UnitLocations;

namespace Pelravel.Responder.App.Services.Cad.Extensions
{
    public static class CadIncidentExtensions
    {
        public const string ClosedCategory = "Closed";

        private const string IncidentImageHex = "#FFFFFF";
        private const string IncidentHex = "#000000";

        private static IIconDefinition? s_defaultIcon;

        /// <summary>
        /// Built on the first read, then reused from the static field on later reads.
        /// </summary>
        public static IIconDefinition DefaultIcon => s_defaultIcon ??= CreateDefaultIcon();

        /// <summary>
        /// Uses ordinal ignore-case comparison, so "closed" and "CLOSED" both match.
        /// </summary>
        public static bool IsClosedStatusKey(this string statusCategory)
        {
            return string.Equals(statusCategory, ClosedCategory, StringComparison.OrdinalIgnoreCase);
        }

        private static IIconDefinition CreateDefaultIcon()
        {
            return new IconDefinition(
                "util_info",
                IncidentImageHex,
                IconBorderShape.Diamond,
                IncidentHex,
                false,
                null,
                false,
                IconBadgeShape.Circle,
                null,
                false);
        }

        public static bool IsCurrentOrStacked(this ICadIncident incident)
        {
            return incident.Relationship is
                CadIncidentRelationship.MyCurrent or
                CadIncidentRelationship.MyStacked;
        }

        /// <summary>
        /// Keeps only the last four characters when the number is longer than four. For example,
        /// "AB123456" gives "#3456", while "1234" and "123" stay whole as "#1234" and "#123". A
        /// null or empty number gives "#" alone.
        /// </summary>
        public static string GetShortIncidentNumber(this ICadIncident incident)
        {
            var incidentNumber = incident.IncidentNumber;

            if (!string.IsNullOrEmpty(incidentNumber))
            {
                var startIndex = incidentNumber.Length - 4;

                if (startIndex > 0)
                {
                    return "#" + incidentNumber[startIndex..];
                }
            }

            return "#" + incidentNumber;
        }
    }
}

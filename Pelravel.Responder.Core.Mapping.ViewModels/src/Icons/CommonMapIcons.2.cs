/*
 * Builds the standard icon definitions for incidents, units and locations from fixed hex colours.
 * Each call creates a new value, but because these definitions compare by value, repeated calls
 * give equal icons.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons
{
    public static class CommonMapIcons
    {
        private const string IncidentImageHex = "#FFFFFF";
        private const string IncidentHex = "#000000";
        private const string UnitImageHex = "#FFFFFF";
        private const string UnitHex = "#000000";
        private const string AssignedUnitHex = "#2B56AC";
        private const string LocationFill = "#000000";
        private const string LocationStroke = "#FFFFFF";

        public static PipelineMapIconDefinition IncidentIcon()
        {
            return new PipelineMapIconDefinition(
                PipelineMapIconShape.Rhomb,
                MapIconColour.FromHex(IncidentHex),
                "util_info",
                MapIconColour.FromHex(IncidentImageHex));
        }

        public static PipelineMapIconDefinition UnitIcon(bool isAssigned)
        {
            // Only the shape colour depends on isAssigned; the circle shape, the image and the
            // image colour are the same either way.
            var unitColour = isAssigned ? AssignedUnitHex : UnitHex;
            return new PipelineMapIconDefinition(
                PipelineMapIconShape.Circle,
                MapIconColour.FromHex(unitColour),
                "ic_in_app_incident_police",
                MapIconColour.FromHex(UnitImageHex));
        }

        public static CobaltMapIconDefinition LocationIcon()
        {
            // The location icon is a named-image definition with a border of thickness 1, while
            // the incident and unit icons are shape-and-image pipeline definitions.
            return new CobaltMapIconDefinition(
                "ic_location",
                MapIconColour.FromHex(LocationFill),
                MapIconColour.FromHex(LocationStroke),
                1);
        }
    }
}

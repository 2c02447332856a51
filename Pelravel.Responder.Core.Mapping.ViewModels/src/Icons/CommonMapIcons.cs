/*
 * Factory methods for the standard incident, unit and location markers, built from fixed colour
 * constants.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

public static class CommonMapIcons
{
    private const string IncidentImageHex = "#FFFFFF";
    private const string IncidentHex = "#000000";

    private const string UnitImageHex = "#FFFFFF";
    private const string UnitHex = "#000000";
    /// <summary>
    /// Used as the unit shape colour in place of UnitHex when the unit is assigned.
    /// </summary>
    private const string AssignedUnitHex = "#2B56AC";

    private const string LocationFill = "#000000";
    private const string LocationStroke = "#FFFFFF";

    /// <summary>
    /// Default size is 44, smaller than the 56 the icon constructors default to.
    /// </summary>
    public static PipelineMapIconDefinition IncidentIcon(double iconSize = CommonMapIconSizes.SmallIconSize)
    {
        return new PipelineMapIconDefinition(PipelineMapIconShape.ZENRAVELIncidentIcon, MapIconColour.FromHex(IncidentHex),
            "util_info", MapIconColour.FromHex(IncidentImageHex), iconSize: iconSize);
    }

    public static PipelineMapIconDefinition UnitIcon(bool isAssigned, double iconSize = CommonMapIconSizes.SmallIconSize)
    {
        // Only the shape colour depends on isAssigned; the image and its colour are the same
        // either way.
        return new PipelineMapIconDefinition(PipelineMapIconShape.ZENRAVELUnitIcon,
            MapIconColour.FromHex(isAssigned ? AssignedUnitHex : UnitHex), "ic_in_app_incident_police",
            MapIconColour.FromHex(UnitImageHex), iconSize: iconSize);
    }
    
    public static CobaltMapIconDefinition LocationIcon(double iconSize = CommonMapIconSizes.SmallIconSize)
    {
        // Border thickness 1, anchored at the bottom edge instead of the centre.
        return new CobaltMapIconDefinition("ic_location", MapIconColour.FromHex(LocationFill), MapIconColour.FromHex(LocationStroke), 1, iconSize, MapIconPlacement.Bottom);
    }
}

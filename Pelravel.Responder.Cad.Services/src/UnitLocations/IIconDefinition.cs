/*
 * Describes how a map marker is drawn. It has an icon ID with background and foreground colors, a
 * border shape, an optional exterior ring, an optional badge with its own shape and color, and an
 * emergency flag. Colors are hex strings without a leading '#', so add one where a format expects
 * it; for example, 'FF0000' becomes '#FF0000'.
 */
namespace Pelravel.Responder.Cad.Services.UnitLocations;

/// <summary>
/// Display flags and their colors or shapes are separate members, so a definition can carry a ring
/// or badge color while not displaying it.
/// </summary>
public interface IIconDefinition
{
    /// <summary>
    /// id of the badge to display
    /// </summary>
    string Icon { get; }
    
    /// <summary>
    /// hexadecimal value (without leading '#') of the background of the badge image
    /// </summary>
    string IconBackground { get; }
    
    /// <summary>
    /// hexadecimal (without leading '#') value of the badge (foregound) color
    /// </summary>
    string IconColor { get; }
    
    /// <summary>
    /// the shape of the outer ring of the badge
    /// </summary>
    IconBorderShape BorderShape { get; }
    
    /// <summary>
    /// flag to indicate if an outer ring should be displayed
    /// </summary>
    bool DisplayExteriorRing { get; }
    
    /// <summary>
    /// hexadecimal value (without leading '#') of the outer ring
    /// </summary>
    string ExteriorRingColor { get; }
    
    /// <summary>
    /// flag to indicate if the badge should be displayed
    /// </summary>
    bool DisplayBadge { get; }
    
    /// <summary>
    /// the shape of the badge to display
    /// </summary>
    IconBadgeShape BadgeShape { get; }
    
    /// <summary>
    /// hexadecimal (without leading '#') color of the badge
    /// </summary>
    string BadgeColor { get; }
    
    /// <summary>
    /// flag to indicate if the map icon is an emergency
    /// </summary>
    bool VoiceModifier { get; }
}

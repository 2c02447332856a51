using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;


namespace Pelravel.Responder.Cad.Services.UnitLocations;


/// <summary>
///   Represents an embedded icon on a map, in a list, etc.
/// </summary>
public class IconDefinition : IIconDefinition, IEquatable<IconDefinition>
{
  public IconDefinition(string                icon,
                        string                iconColor,
                        IconBorderShape?      borderShape,
                        string?               iconBackground,
                        bool                  displayExteriorRing = default,
                        string?               exteriorRingColor   = default,
                        bool                  displayBadge        = default,
                        IconBadgeShape?       badgeShape          = IconBadgeShape.Circle,
                        string?               badgeColor          = default,
                        bool                  voiceModifier       = default)
  {
    Icon                = icon;
    IconBackground      = iconBackground;
    DisplayExteriorRing = displayExteriorRing;
    ExteriorRingColor   = exteriorRingColor;
    DisplayBadge        = displayBadge;
    BadgeShape          = badgeShape ?? IconBadgeShape.Circle;
    BadgeColor          = badgeColor;
    VoiceModifier       = voiceModifier;
    BorderShape         = borderShape ?? IconBorderShape.Circle;
    IconColor           = iconColor;
  }

  /// <summary>
  ///   The ic-<see cref="Icon" /> class to apply to the icon.
  /// </summary>
  /// <seealso cref="Icon" />
  public string Icon { get; }

  /// <summary>
  ///   Gets the ic-<see cref="IconBackground" /> class to apply to the background
  ///   of the icon UI.
  /// </summary>
  /// <seealso cref="IconBackground" />
  public string? IconBackground { get; }

  /// <summary>
  ///   The ic-<see cref="IconColor" /> class to apply to the icon's symbol as
  ///   it's displayed to the user.
  /// </summary>
  /// <seealso cref="IconColor" />
  public string IconColor { get; }

  /// <summary>
  /// The ic-<see cref="BorderShape" /> class to apply to the UI of the icon.
  /// This should be treated as the "base" shape of the icon as rendered to
  /// the user, although certain conditions (starred, deleted incidents e.g.)
  /// may alter the appearance of the UI.
  /// </summary>
  /// <seealso cref="BorderShape"/>
  public IconBorderShape BorderShape { get; }

  /// <summary>
  ///   Gets a value indicating whether the consumer should display an Exterior Ring
  ///   as a part of the icon.
  /// </summary>
  /// <remarks>
  ///   This value is a facility whereby the API can instruct the UI whether or not to
  ///   include <b>any</b> of those animations.
  /// </remarks>
  public bool DisplayExteriorRing { get; }

  /// <summary>
  ///   Gets the ic-<see cref="ExteriorRingColor" /> class to apply to the
  ///   background of the icon UI.
  /// </summary>
  /// <seealso cref="IconBackground" />
  public string? ExteriorRingColor { get; }

  /// <summary>
  ///   Gets a value indicating whether the consumer should display an icon Badge as a
  ///   part of the icon.
  /// </summary>
  /// <remarks>
  ///   This value is a facility whereby the API can instruct the UI whether or not to
  ///   include a badge.
  /// </remarks>
  public bool DisplayBadge { get; }

  /// <summary>
  ///   Gets the ic-<see cref="BadgeShape" /> class to apply to the UI of the icon.
  /// </summary>
  /// <seealso cref="BadgeShape" />
  public IconBadgeShape BadgeShape { get; }

  /// <summary>
  ///   Gets the ic-<see cref="BadgeColor" /> class to apply to the UI of the
  ///   icon.
  /// </summary>
  /// <seealso cref="BadgeColor" />
  public string? BadgeColor { get; }

  /// <summary>
  ///   Gets a value indicating whether or not to include the radio volume
  ///   waves voice modifier as a part of the icon rendering to the user.
  /// </summary>
  /// <remarks>
  ///   This value is a facility whereby the API can instruct the UI whether or not to
  ///   include the "radio volume" waves.
  /// </remarks>
  public bool VoiceModifier { get; }

  public static IIconDefinition FromDisplayIcon(DisplayIcon displayIcon)
  {
    return new IconDefinition(
      displayIcon.Icon,
      displayIcon.IconColor,
      displayIcon.BorderShape.ToBorderShape(),
      displayIcon.IconBackground,
      displayIcon.DisplayExteriorRing ?? false,
      displayIcon.ExteriorRingColor,
      displayIcon.DisplayBadge        ?? false,
      displayIcon.BadgeShape.ToBadgeShape(),
      displayIcon.BadgeColor,
      displayIcon.VoiceModifier       ?? false
    );
  }

  public static IIconDefinition FromIncidentIcon(IncidentIcon incidentIcon)
  {
    return new IconDefinition(
      incidentIcon.Icon,
      incidentIcon.IconColor,
      incidentIcon.BorderShape.ToBorderShape(),
      incidentIcon.IconBackground
    );
  }


  #region Equality implementation

  /// <inheritdoc />
  /// <remarks>
  ///   This value is meant to dispel the notion that the reference to the same icon
  ///   should not be considered "equal".
  /// </remarks>
  public override bool Equals(object? obj) => Equals(obj as IconDefinition);

  /// <inheritdoc />
  /// <remarks>
  ///   This value is meant to dispel the notion that the reference to the same icon
  ///   should not be considered "equal".
  /// </remarks>
  public bool Equals(IconDefinition? other)
  {
    return other is not null
        && Icon                == other.Icon
        && IconBackground      == other.IconBackground
        && IconColor           == other.IconColor
        && BorderShape         == other.BorderShape
        && DisplayExteriorRing == other.DisplayExteriorRing 
        && ExteriorRingColor   == other.ExteriorRingColor
        && DisplayBadge        == other.DisplayBadge
        && BadgeShape          == other.BadgeShape
        && BadgeColor          == other.BadgeColor
        && VoiceModifier       == other.VoiceModifier;
  }


  /// <inheritdoc />
  public override int GetHashCode()
  {
    var hashCode = new HashCode();
    hashCode.Add(Icon);
    hashCode.Add(IconBackground);
    hashCode.Add(IconColor);
    hashCode.Add(BorderShape);
    hashCode.Add(DisplayExteriorRing);
    hashCode.Add(ExteriorRingColor);
    hashCode.Add(DisplayBadge);
    hashCode.Add(BadgeShape);
    hashCode.Add(BadgeColor);
    hashCode.Add(VoiceModifier);
    return hashCode.ToHashCode();
  }

 
  #endregion
}

/*
 * Immutable description of how a map marker is drawn: glyph, colours, border and badge shapes,
 * exterior ring and voice flag. The two factories build it from streaming DisplayIcon or
 * IncidentIcon payloads, turning nullable values into defaults. Equality and hashing cover all ten
 * properties, so two instances that look the same compare equal and can key a dictionary or set.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.UnitLocations;

public class IconDefinition : IIconDefinition, IEquatable<IconDefinition>
{
	public IconDefinition(
		string icon,
		string? iconColor,
		IconBorderShape? borderShape,
		string? iconBackground,
		bool displayExteriorRing = false,
		string? exteriorRingColor = null,
		bool displayBadge = false,
		IconBadgeShape? badgeShape = IconBadgeShape.Circle,
		string? badgeColor = null,
		bool voiceModifier = false)
	{
		Icon = icon;
		// IconBackground and IconColor are declared non-nullable, but a null argument is stored as
		// given, because the ! operator only suppresses the compiler's nullability warning.
		IconBackground = iconBackground!;
		DisplayExteriorRing = displayExteriorRing;
		ExteriorRingColor = exteriorRingColor;
		DisplayBadge = displayBadge;
		// An explicit null badge shape falls back to Circle, matching the parameter default, so
		// BadgeShape always holds a value.
		BadgeShape = badgeShape ?? IconBadgeShape.Circle;
		BadgeColor = badgeColor;
		VoiceModifier = voiceModifier;
		BorderShape = borderShape ?? IconBorderShape.Circle;
		IconColor = iconColor!;
	}

	public string Icon { get; }
	public string IconBackground { get; }
	public string IconColor { get; }
	public IconBorderShape BorderShape { get; }
	public bool DisplayExteriorRing { get; }
	public string? ExteriorRingColor { get; }
	public bool DisplayBadge { get; }
	public IconBadgeShape BadgeShape { get; }
	public string? BadgeColor { get; }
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
			displayIcon.DisplayBadge ?? false,
			displayIcon.BadgeShape.ToBadgeShape(),
			displayIcon.BadgeColor,
			displayIcon.VoiceModifier ?? false);
	}

	/// <summary>
	/// Incident icons carry no ring, badge or voice data, so those stay at the constructor
	/// defaults: no ring, no badge, Circle badge shape, no voice modifier.
	/// </summary>
	public static IIconDefinition FromIncidentIcon(IncidentIcon incidentIcon)
	{
		return new IconDefinition(
			incidentIcon.Icon,
			incidentIcon.IconColor,
			incidentIcon.BorderShape.ToBorderShape(),
			incidentIcon.IconBackground,
			false);
	}

	public override bool Equals(object? obj)
	{
		return Equals(obj as IconDefinition);
	}

	public bool Equals(IconDefinition? other)
	{
		return other is not null &&
			   Icon == other.Icon &&
			   IconBackground == other.IconBackground &&
			   IconColor == other.IconColor &&
			   BorderShape == other.BorderShape &&
			   DisplayExteriorRing == other.DisplayExteriorRing &&
			   ExteriorRingColor == other.ExteriorRingColor &&
			   DisplayBadge == other.DisplayBadge &&
			   BadgeShape == other.BadgeShape &&
			   BadgeColor == other.BadgeColor &&
			   VoiceModifier == other.VoiceModifier;
	}

	/// <summary>
	/// Hashes exactly the ten fields Equals compares, so equal instances always give equal hash
	/// codes; enums are added as their int values.
	/// </summary>
	public override int GetHashCode()
	{
		HashCode hash = new();

		hash.Add(Icon);
		hash.Add(IconBackground);
		hash.Add(IconColor);
		hash.Add((int)BorderShape);
		hash.Add(DisplayExteriorRing);
		hash.Add(ExteriorRingColor);
		hash.Add(DisplayBadge);
		hash.Add((int)BadgeShape);
		hash.Add(BadgeColor);
		hash.Add(VoiceModifier);

		return hash.ToHashCode();
	}
}

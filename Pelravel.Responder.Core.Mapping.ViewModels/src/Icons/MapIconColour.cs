/*
 * Immutable colour value held as a '#'-prefixed hex string, with factories that fall back to
 * FallbackHex on unusable input.
 */
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

public readonly struct MapIconColour : IEquatable<MapIconColour>
{
    private const string FallbackHex = "#000000";
    private MapIconColour(string hex)
    {
        Hex = hex;
    }

    /// <summary>#RRGGBB</summary>
    public string Hex { get; }

    /// <summary>
    /// False only for default(MapIconColour), whose Hex is null; every factory result passes.
    /// </summary>
    public bool IsValid => !string.IsNullOrWhiteSpace(Hex);

    public static MapIconColour FromHex(string hex)
    {
        // Accepts any text starting with '#'; blank or unprefixed input becomes FallbackHex.
        if (string.IsNullOrWhiteSpace(hex) || !hex.StartsWith("#"))
        {
            hex = FallbackHex;
        }

        return new MapIconColour(hex);
    }
    
    public static MapIconColour FromWebHex(string hex)
    {
        if (string.IsNullOrWhiteSpace(hex) || hex.Length < 4 || !hex.StartsWith("#"))
        {
            hex = FallbackHex;
        }

        if (hex.Length == 4)
        {
            // Expands shorthand, for example "#abc" to "#aabbcc".
            hex = $"#{hex[1]}{hex[1]}{hex[2]}{hex[2]}{hex[3]}{hex[3]}";
        }

        if (hex.Length == 9)
        {
            // Moves a trailing alpha pair to the front, so "#11223344" becomes "#44112233". Other
            // lengths pass through unchanged.
            var alpha = hex.Substring(7);
            hex = hex.Substring(0, 7).Insert(1, alpha);
        }

        return new MapIconColour(hex);
    }

    public static MapIconColour FromRgb(int red, int green, int blue)
    {
        // Example: FromRgb(255, 0, 16) gives "#FF0010".
        return FromHex($"#{red:X2}{green:X2}{blue:X2}");
    }

    public static MapIconColour Transparent()
    {
        return FromHex("#00000000");
    }

    public override bool Equals(object? obj)
    {
        return obj is MapIconColour other && Equals(other);
    }

    public bool Equals(MapIconColour other)
    {
        return Hex == other.Hex;
    }

    public override int GetHashCode()
    {
        // The null Hex of a default value hashes to 0.
        return Hex?.GetHashCode() ?? 0;
    }

    public static bool operator ==(MapIconColour left, MapIconColour right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(MapIconColour left, MapIconColour right)
    {
        return !(left == right);
    }
}

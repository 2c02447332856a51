/*
 * Wraps a colour as its hex text and replaces unusable input with a fallback. Colours compare by
 * exact string equality, so "#fff" and "#FFFFFF" are different values. FromHex keeps the string as
 * given once it starts with '#', while FromWebHex rewrites web-style text so any alpha digits come
 * first.
 */
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons
{
    public readonly struct MapIconColour : IEquatable<MapIconColour>
    {
        private const string FallbackHex = "#000000";

        private MapIconColour(string hex)
        {
            Hex = hex;
        }

        public string Hex { get; }

        /// <summary>
        /// False only for a default-constructed value, whose Hex is null, because every factory
        /// path stores a non-blank string.
        /// </summary>
        public bool IsValid => !string.IsNullOrWhiteSpace(Hex);

        // This uses a fake ARGB, not a traditional RGBA/CSS/Web format
        public static MapIconColour FromHex(string hex)
        {
            if (string.IsNullOrWhiteSpace(hex) || !hex.StartsWith("#"))
            {
                hex = FallbackHex;
            }

            return new MapIconColour(hex);
        }

        // This uses the web format as opposed to ARGB.
        public static MapIconColour FromWebHex(string hex)
        {
            if (string.IsNullOrWhiteSpace(hex) || hex.Length < 4 || !hex.StartsWith("#"))
            {
                hex = FallbackHex;
            }

            // Expands shorthand by doubling each digit: "#abc" becomes "#aabbcc".
            if (hex.Length == 4)
            {
                hex = $"#{hex[1]}{hex[1]}{hex[2]}{hex[2]}{hex[3]}{hex[3]}";
            }

            // Moves the trailing alpha pair to the front: "#11223344" has opacity "44" and rest
            // "#112233", giving "#44112233".
            if (hex.Length == 9)
            {
                var opacity = hex.Substring(7);
                var withoutOpacity = hex.Substring(0, 7);
                hex = withoutOpacity.Insert(1, opacity);
            }
            
            return new MapIconColour(hex);
        }

        public static MapIconColour FromRgb(int red, int green, int blue)
        {
            // Each channel is written as at least two uppercase hex digits, for example (43, 86,
            // 172) gives "#2B56AC". A value above 255 yields more digits, and FromHex still
            // accepts the result because it only checks the leading '#'.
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
            // The null check covers the default value, whose Hex is null, which hashes to 0.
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
}

/*
 * Creates frozen solid brushes from colour values and picks a foreground brush for a named
 * background. The background name selects a resource token, the token is looked up through
 * ResourceHelper, and black is used when no brush resource with that key is found.
 */
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText;

public static class RichTextBrushHelper
{
    private static SolidColorBrush FromRgb(byte r, byte g, byte b)
    {
        SolidColorBrush brush = new(Color.FromRgb(r, g, b));
        if (brush.CanFreeze)
        {
            brush.Freeze();
        }
        return brush;
    }

    public static SolidColorBrush FromHex(string hex)
    {
        SolidColorBrush brush = new((Color)ColorConverter.ConvertFromString(hex)!);
        // Frozen brushes are immutable, so one static instance can be shared freely.
        if (brush.CanFreeze)
        {
            brush.Freeze();
        }
        return brush;
    }

    public static Brush GetForegroundBrushForBackground(string background)
    {
        string token = GetForegroundTokenForBackground(background);
        return ResourceHelper.TryFindResourceValue<Brush>(token, out Brush? brush)
            ? brush!
            : Brushes.Black;
    }

    public static string GetForegroundTokenForBackground(string background)
    {
        // Only these two background names get the dark text token; any other name, including empty
        // or unknown ones, gets the inverse token.
        return background is "accent-med-gold" or "accent-light-blue" ? "text-dark" : "text-inverse-primary";
    }
}

/*
 * Describes the single fixed look of a block quote in the rich text editor: its tag, a 16-unit
 * margin on every side, 16 units of left padding and a 2-unit left border with a fixed brush.
 * Every property returns shared static values, so all instances are alike, and IsMatch recognises
 * a block that already has exactly this look.
 */
using System.Windows;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText;

public class BlockQuoteStyle
{
    // Public
    // ------------
    public string Tag => DefaultTag;
    public Thickness Margin => s_defaultMargin;
    public Thickness Padding => s_defaultPadding;
    public Thickness BorderThickness => s_defaultThickness;
    public SolidColorBrush BorderColor => s_defaultBorderColor;
    public static BlockQuoteStyle Default => new();

    // Public methods
    // ------------
    public static bool IsMatch(Thickness margin, Thickness padding, Thickness borderThickness, Brush? borderBrush)
    {
        // Thicknesses compare by value, but the border brush goes through BrushHelper.IsEqual
        // because == on brushes compares references.
        return margin == s_defaultMargin
            && padding == s_defaultPadding
            && borderThickness == s_defaultThickness
            && BrushHelper.IsEqual(borderBrush, s_defaultBorderColor);
    }

    // Fields
    // ------------
    private const string DefaultTag = "blockquote";
    private static readonly Thickness s_defaultMargin = new Thickness(16, 16, 16, 16);
    private static readonly Thickness s_defaultPadding = new Thickness(16, 0, 0, 0);
    private static readonly Thickness s_defaultThickness = new Thickness(2, 0, 0, 0);
    private static readonly SolidColorBrush s_defaultBorderColor = RichTextBrushHelper.FromHex("#FFCCCCCC");
}

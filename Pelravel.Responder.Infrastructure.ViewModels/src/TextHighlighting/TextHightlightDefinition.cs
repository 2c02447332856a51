/*
 * Defines a highlight style by theme token names and boldness, plus a merge that layers one
 * optional style over another.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;

public readonly struct TextHighlightStyle
{
    public string? ForegroundToken { get; init; }
    public string? BackgroundToken { get; init; }
    public bool IsBold { get; init; }
}

public static class TextHighlightStyleExtensions
{
    /// <summary>
    /// If either side is null, the other is returned unchanged. Otherwise other's tokens win where
    /// set and bold is OR-ed, so a layer can add bold but never remove it. For example, original
    /// {Fg A, Bg B, bold} merged with other {Fg C} gives {Fg C, Bg B, bold}.
    /// </summary>
    public static TextHighlightStyle? Replace(this TextHighlightStyle? original, TextHighlightStyle? other)
    {
        if (original == null) return other;
        if (other == null) return original;
        
        return new TextHighlightStyle
        {
            ForegroundToken = other.Value.ForegroundToken ?? original.Value.ForegroundToken,
            BackgroundToken = other.Value.BackgroundToken ?? original.Value.BackgroundToken,
            IsBold = other.Value.IsBold || original.Value.IsBold
        };
    }
}

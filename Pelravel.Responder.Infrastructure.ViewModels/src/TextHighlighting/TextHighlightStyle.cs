/*
 * Describes a text highlight by foreground token, background token and boldness, and merges two
 * optional styles so that the second overrides the first.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;

public readonly struct TextHighlightStyle
{
    public string ForegroundToken { get; init; }

    public string BackgroundToken { get; init; }

    public bool IsBold { get; init; }
}

public static class TextHighlightStyleExtensions
{
    public static TextHighlightStyle? Replace(this TextHighlightStyle? original, TextHighlightStyle? other)
    {
        // If either side is null, the other side is returned unchanged, even when it is also null.
        if (original is not { } style)
        {
            return other;
        }

        if (other is not { } other1)
        {
            return original;
        }

        // Null tokens in other fall back to the original's tokens, and bold is OR'd, so a merge
        // can add bold but never remove it: {Fg A, bold} merged with {Bg B} gives {Fg A, Bg B,
        // bold}.
        return new TextHighlightStyle
        {
            ForegroundToken = other1.ForegroundToken ?? style.ForegroundToken,
            BackgroundToken = other1.BackgroundToken ?? style.BackgroundToken,
            IsBold = other1.IsBold || style.IsBold
        };
    }
}

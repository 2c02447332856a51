/*
 * A highlighted run of text given by start index, length and style, which can grow to take in a
 * following or overlapping run.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;

public struct TextHighlightDefinition
{
    public int Index { get; }
    public int Length { get; private set; }
    public TextHighlightStyle Style { get; }

    public TextHighlightDefinition(int index, int length, TextHighlightStyle style)
    {
        Index = index;
        Length = length;
        Style = style;
    }

    public int NextIndex => (Index + Length);

    /// <summary>
    /// Merges only when the run starts at or before NextIndex, so touching runs count, and the end
    /// becomes the later of NextIndex and index + length. For example, Index 2 and Length 3 with
    /// Expand(4, 4) gives an end of Max(5, 8) = 8 and so Length 6; Style is kept.
    /// </summary>
    public bool Expand(int index, int length)
    {
        if (index > NextIndex)
        {
            return false;
        }
        
        Length = System.Math.Max(NextIndex, index + length) - Index;
        return true;
    }
}

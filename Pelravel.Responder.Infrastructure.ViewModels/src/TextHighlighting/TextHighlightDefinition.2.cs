/*
 * Describes a styled run of text by start and length, which a later run can extend when the two
 * touch or overlap.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;

public struct TextHighlightDefinition
{
    public TextHighlightDefinition(int index, int length, TextHighlightStyle style)
    {
        Index = index;
        Length = length;
        Style = style;
    }
    
    public readonly int Index { get; }

    public int Length { get; private set; }

    public readonly TextHighlightStyle Style { get; }

    public int NextIndex => Index + Length;

    public bool Expand(int index, int length)
    {
        if (index <= NextIndex)
        {
            // Example: Index 2 and Length 3 give NextIndex 5; Expand(4, 4) sets Length to max(5,
            // 8) - 2 = 6, covering 2 to 8.
            Length = System.Math.Max(NextIndex, index + length) - Index;
            
            return true;
        }

        return false;
    }
}

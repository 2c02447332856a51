/*
 * Immutable run of one repeated pattern char with inclusive start and end indices; TextBoxMask
 * maps every index of the run to the same value.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls.TextEntryControls;

public struct TextBoxMaskPatternRange
{
    public TextBoxMaskPatternRange(char pattern, int startIndex, int endIndex)
    {
        Pattern = pattern;
        StartIndex = startIndex;
        EndIndex = endIndex;
    }

    public char Pattern { get; }
    public int StartIndex { get; }
    public int EndIndex { get; }

    public override string ToString()
    {
        return $"{Pattern}: {StartIndex}-{EndIndex}";
    }
}

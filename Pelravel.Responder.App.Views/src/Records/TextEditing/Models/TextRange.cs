/*
 * Holds a span of plain character offsets within one item. Start and end may be reversed, and Min,
 * Max and Length normalise them.
 */
namespace Pelravel.Responder.App.Views.Records.TextEditing.Models;

public readonly struct TextRange(int start, int end)
{
    public int StartOffset { get; } = start;

    public int EndOffset { get; } = end;

    public int MinOffset
    {
        get
        {
            if (this.StartOffset <= this.EndOffset)
                return this.StartOffset;
            return this.EndOffset;
        }
    }

    public int MaxOffset
    {
        get
        {
            if (this.StartOffset > this.EndOffset)
                return this.StartOffset;
            return this.EndOffset;
        }
    }

    /// <summary>
    /// Never negative: (7, 3) has length 4, and so does (3, 7).
    /// </summary>
    public int Length => this.MaxOffset - this.MinOffset;

    /// <summary>
    /// Invalid is (-1, -1); a range with either end negative fails this check.
    /// </summary>
    public bool IsValid => this.StartOffset >= 0 && this.EndOffset >= 0;

    public static TextRange Invalid
    {
        get
        {
            return new TextRange(-1, -1);
        }
    }

    public override string ToString()
    {
        return $"({this.StartOffset}) to ({this.EndOffset})";
    }
}

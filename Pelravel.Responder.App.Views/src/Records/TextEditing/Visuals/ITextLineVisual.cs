/*
 * Describes one laid-out line of text by its character offset range and bounds, with mapping
 * between offsets and positions, drawing and cleanup.
 */
using System.Windows;
using System.Windows.Media;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Visuals;

public interface ITextLineVisual
{
    int StartOffset { get; }
    int EndOffset { get; }
    Rect Bounds { get; }
    int Length { get; }

    Geometry GetHighlightBounds(int start, int end);
    Rect GetCaretPosition(int offset);
    int GetOffsetFromPosition(Point position);

    void Draw(DrawingContext dc, Point origin);
    void Cleanup();
}

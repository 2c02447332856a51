/*
 * Maps an ExpandDirection to the horizontal and vertical alignments that pin the side opposite the
 * growth direction, while the other axis stretches.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public static class AnimatedExpanderExtensions
{
    /// <summary>
    /// Left gives Right and Right gives Left, so the fixed edge is the one the content grows away
    /// from; values outside the four defined directions throw.
    /// </summary>
    public static HorizontalAlignment ToContainerHorizontalAlignment(this ExpandDirection direction) =>
        direction switch
        {
            ExpandDirection.Left => HorizontalAlignment.Right,
            ExpandDirection.Right => HorizontalAlignment.Left,
            ExpandDirection.Down => HorizontalAlignment.Stretch,
            ExpandDirection.Up => HorizontalAlignment.Stretch,
            _ => throw new ArgumentOutOfRangeException(nameof(direction), direction, null),
        };

    public static VerticalAlignment ToContainerVerticalAlignment(this ExpandDirection direction) =>
        direction switch
        {
            ExpandDirection.Left => VerticalAlignment.Stretch,
            ExpandDirection.Right => VerticalAlignment.Stretch,
            ExpandDirection.Down => VerticalAlignment.Top,
            ExpandDirection.Up => VerticalAlignment.Bottom,
            _ => throw new ArgumentOutOfRangeException(nameof(direction), direction, null),
        };
}

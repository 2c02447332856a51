/*
 * Compares brushes by value: two solid colour brushes are equal when their colours and opacities
 * are, two missing brushes are equal, and any other pair only when it is the same brush.
 */
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Helpers;

public static class BrushHelper
{
    public static bool IsEqual(Brush? first, Brush? second)
    {
        if (first is SolidColorBrush firstSolid && second is SolidColorBrush secondSolid)
        {
            return firstSolid.Color == secondSolid.Color && firstSolid.Opacity.Equals(secondSolid.Opacity);
        }

        return ReferenceEquals(first, second);
    }
}

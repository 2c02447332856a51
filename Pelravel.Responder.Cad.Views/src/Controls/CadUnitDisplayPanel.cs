/*
 * Shows unit badges in a single row and reports through AllItemsFit whether all of them fit the
 * available width. The row height comes from the first child's natural height. Children are
 * measured left to right until one would overflow; on overflow every child is collapsed, so the
 * row shows all the badges or none. Arrange places the children side by side at their desired
 * widths.
 */
namespace Pelravel.Responder.Cad.Views.Controls;

using System.Windows;
using System.Windows.Controls;

public class CadUnitDisplayPanel : Panel
{
    /// <summary>
    /// Written on every measure pass. It defaults to true and is set back to true when the width is
    /// infinite or NaN.
    /// </summary>
    public static readonly DependencyProperty AllItemsFitProperty = DependencyProperty.Register(
        nameof(AllItemsFit),
        typeof(bool),
        typeof(CadUnitDisplayPanel),
        new FrameworkPropertyMetadata(true));

    public bool AllItemsFit
    {
        get => (bool)GetValue(AllItemsFitProperty);
        set => SetValue(AllItemsFitProperty, value);
    }

    protected override Size MeasureOverride(Size constraint)
    {
        if (HasValidSize(constraint))
        {
            bool allItemsFit = true;

            var rowHeight = MeasureRowHeight();
            var constraintSize = new Size(double.PositiveInfinity, rowHeight);
            double childrenLength = 0d;

            for (int index = 0; index < Children.Count; index++)
            {
                var child = Children[index];
                child.Measure(constraintSize);

                // Example: width 200 with badges of 80, 80 and 60. After two badges the length is
                // 160, and 160 plus 60 is more than 200, so the loop stops and the row doesn't
                // fit.
                if (childrenLength + child.DesiredSize.Width > constraint.Width)
                {
                    allItemsFit = false;
                    break;
                }

                childrenLength += child.DesiredSize.Width;
            }

            if (allItemsFit is false)
            {
                // Measure items to not fit if is not necessary(currently is used just for badges)
                var notFitItemConstraint = new Size(0, 0);
                // A zero constraint makes each child report a zero desired size, so arrange gives
                // it no space.
                for (var index = 0; index < Children.Count; index++)
                {
                    Children[index].Measure(notFitItemConstraint);
                }
            }

            AllItemsFit = allItemsFit;

            return new Size(constraint.Width, rowHeight);
        }

        AllItemsFit = true;

        return base.MeasureOverride(constraint);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (HasValidSize(finalSize))
        {
            double offset = 0d;

            for (int index = 0; index < Children.Count; index++)
            {
                var child = Children[index];

                child.Arrange(new Rect(offset, 0, child.DesiredSize.Width, child.DesiredSize.Height));
                offset += child.DesiredSize.Width;
            }
        }

        return finalSize;
    }

    /// <summary>
    /// Measures the first child with no limits and returns its height, or 0 when there are no
    /// children; every child is then measured against this height.
    /// </summary>
    public double MeasureRowHeight()
    {
        if (Children.Count > 0)
        {
            var firstChild = Children[0];
            firstChild.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            return firstChild.DesiredSize.Height;
        }

        return 0;
    }

    private bool HasValidSize(Size constraint)
    {
        return double.IsNaN(constraint.Width) is false && double.IsInfinity(constraint.Width) is false;
    }
}

/*
 * Shows unit badges in a single left-to-right row on an all-or-nothing basis. MeasureOverride adds
 * up the children's natural widths until one would cross the available width. On overflow, every
 * child is measured again at zero size and AllItemsFit becomes false, which bindings can use to
 * show something else.
 */
using System.Windows;
using System.Windows.Controls;
namespace Pelravel.Responder.App.Views.Cad.Controls;

public class CadUnitDisplayPanel : Panel
{
    /// <summary>
    /// Defaults to true and is rewritten on every measure pass, including passes with an unusable
    /// width.
    /// </summary>
    public static readonly DependencyProperty AllItemsFitProperty =
        DependencyProperty.Register(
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
        if (!HasValidSize(constraint))
        {
            AllItemsFit = true;
            return base.MeasureOverride(constraint);
        }

        var allFit = true;
        // The row height comes from the first child alone. Every child is then measured at that
        // height with unlimited width.
        var rowHeight = MeasureRowHeight();
        var measured = new Size(double.PositiveInfinity, rowHeight);
        var accumulatedWidth = 0.0;

        for (var i = 0; i < Children.Count; i++)
        {
            var child = Children[i];

            child.Measure(measured);

            if (accumulatedWidth + child.DesiredSize.Width > constraint.Width)
            {
                allFit = false;
                break;
            }

            accumulatedWidth += child.DesiredSize.Width;
        }

        if (!allFit)
        {
            // Example: a width of 200 with badges of 80, 80 and 80 overflows at the third (240 >
            // 200). All three are then measured against 0×0, so none gets any room in arrange.
            var collapsedSize = new Size(0, 0);

            for (var i = 0; i < Children.Count; i++)
            {
                Children[i].Measure(collapsedSize);
            }
        }

        AllItemsFit = allFit;

        // The panel always asks for the full width and one row, whether the badges fit or not.
        return new Size(constraint.Width, rowHeight);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (!HasValidSize(finalSize))
            return finalSize;

        var currentX = 0.0;

        for (var i = 0; i < Children.Count; i++)
        {
            var child = Children[i];
            child.Arrange(new Rect(
                currentX,
                0,
                child.DesiredSize.Width,
                child.DesiredSize.Height));

            currentX += child.DesiredSize.Width;
        }

        return finalSize;
    }

    public double MeasureRowHeight()
    {
        // Measures the first child with no limits. An empty panel has height 0.
        if (Children.Count > 0)
        {
            var child = Children[0];
            child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return child.DesiredSize.Height;
        }

        return 0;
    }

    private bool HasValidSize(Size constraint)
    {
        return !double.IsNaN(constraint.Width) && !double.IsInfinity(constraint.Width);
    }
}

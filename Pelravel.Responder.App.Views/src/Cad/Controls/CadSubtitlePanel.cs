/*
 * Lays out one incident subtitle line made of a separator, the incident number, the incident type
 * and the elapsed time, and shrinks the type text first when space runs out. MeasureOverride
 * reserves room for the elapsed element, the separator and the number's minimum width from
 * CalculateDesiredMinWidth. It gives the type what is left, then gives any remaining width to the
 * number. ArrangeOverride places the separator, number, type and elapsed time from left to right
 * at their desired widths.
 */
using System.Windows;
using System.Windows.Controls;
namespace Pelravel.Responder.App.Views.Cad.Controls;

public class CadSubtitlePanel : Panel
{
    protected override Size MeasureOverride(Size availableSize)
    {
        // A NaN width, or fewer than four children, falls back to the base measure and leaves the
        // children unmeasured.
        if (double.IsNaN(availableSize.Width) || Children.Count < 4)
        {
            return base.MeasureOverride(availableSize);
        }

        // Children order: [0]=Separator, [1]=IncidentNumber, [2]=IncidentType, [3]=ElapsedControl
        var separator = (FrameworkElement)Children[0];
        // Child 1 must be a CadIncidentNumberControl; otherwise the cast throws during layout.
        var incidentNumber = (CadIncidentNumberControl)Children[1];
        var incidentType = (FrameworkElement)Children[2];
        var elapsed = (FrameworkElement)Children[3];

        var minNumberWidth = incidentNumber.CalculateDesiredMinWidth();

        // Elapsed and separator are measured first and always get their desired size
        elapsed.Measure(new Size(availableSize.Width, double.PositiveInfinity));
        separator.Measure(new Size(availableSize.Width, double.PositiveInfinity));

        // IncidentType is constrained to the space left after elapsed, separator and the minimum number width
        var reservedWidth = elapsed.DesiredSize.Width + separator.DesiredSize.Width + minNumberWidth;
        incidentType.Measure(new Size(Math.Max(0, availableSize.Width - reservedWidth), double.PositiveInfinity));

        // IncidentNumber gets whatever remains, but never less than minimum
        var numberMaxWidth = Math.Max(minNumberWidth, availableSize.Width - incidentType.DesiredSize.Width - elapsed.DesiredSize.Width - separator.DesiredSize.Width);
        incidentNumber.Measure(new Size(numberMaxWidth, double.PositiveInfinity));

        // Worked case: with a width of 300, elapsed 60, separator 10 and a minimum number width of
        // 50, the type is offered 180. If the type wants 180, the number is offered Math.Max(50,
        // 50) = 50. If the number then wants 80, the total is 330.
        var totalWidth = incidentType.DesiredSize.Width +
                         Math.Max(incidentNumber.DesiredSize.Width, minNumberWidth) +
                         elapsed.DesiredSize.Width +
                         separator.DesiredSize.Width;

        // If the layout has overflowed, we need to reduce the width of the focused element (incidentType).
        if (totalWidth > availableSize.Width)
        {
            // Calculate the available width for the focused element by subtracting the width of all the others.
            var focusWidth = availableSize.Width - (minNumberWidth + elapsed.DesiredSize.Width + separator.DesiredSize.Width);

            // Re-measure the focused element (incidentType) with a width constrained to the available space,
            // allowing its content to wrap.
            incidentType.Measure(new Size(Math.Max(0, focusWidth), double.PositiveInfinity));

            // Re-measure the incident number to its minimum width.
            incidentNumber.Measure(new Size(minNumberWidth, double.PositiveInfinity));
        }

        // The returned width never exceeds the available width. In the case above, 330 becomes 300
        // after the type is measured again at 180 and the number at 50. The height leaves out the
        // elapsed element.
        return new Size(
            Math.Min(totalWidth, availableSize.Width),
            Math.Max(
                Math.Max(incidentNumber.DesiredSize.Height, incidentType.DesiredSize.Height),
                separator.DesiredSize.Height));
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        // Children are arranged from the top at their own desired sizes and are not stretched to
        // finalSize.
        if (Children.Count >= 3)
        {
            var separator = (FrameworkElement)Children[0];
            var first = (FrameworkElement)Children[1];
            var second = (FrameworkElement)Children[2];

            separator.Arrange(new Rect(
                0,
                0,
                separator.DesiredSize.Width,
                separator.DesiredSize.Height));

            first.Arrange(new Rect(
                separator.DesiredSize.Width,
                0,
                first.DesiredSize.Width,
                first.DesiredSize.Height));

            second.Arrange(new Rect(
                first.DesiredSize.Width + separator.DesiredSize.Width,
                0,
                second.DesiredSize.Width,
                second.DesiredSize.Height));

            if (Children.Count >= 4)
            {
                var third = (FrameworkElement)Children[3];
                third.Arrange(new Rect(
                    second.DesiredSize.Width + first.DesiredSize.Width + separator.DesiredSize.Width,
                    0,
                    third.DesiredSize.Width,
                    third.DesiredSize.Height));
            }
        }

        return base.ArrangeOverride(finalSize);
    }
}

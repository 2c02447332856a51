/*
 * Lays out an incident subtitle on one line from four children in a fixed order: title, incident
 * number, address and status. Measure gives the title and status their natural widths and reserves
 * the incident number's minimum width; the address and the number share what is left. Arrange then
 * places the title, number, address and status side by side from the left edge at their desired widths.
 */
namespace Pelravel.Responder.Cad.Views.Controls;

using System;
using System.Windows;
using System.Windows.Controls;

public class CadSubtitlePanel : Panel
{
    protected override Size MeasureOverride(Size availableSize)
    {
        // Needs at least four children, and the second must be a CadIncidentNumberControl or the
        // cast throws.
        if (double.IsNaN(availableSize.Width) is false && Children.Count >= 4)
        {
            var title = (FrameworkElement)Children[0];
            var incidentNumber = (CadIncidentNumberControl)Children[1];
            var address = (FrameworkElement)Children[2];
            var status = (FrameworkElement)Children[3];

            var minIncidentNumberWidth = incidentNumber.CalculateDesiredMinWidth();

            status.Measure(new Size(availableSize.Width, double.PositiveInfinity));
            title.Measure(new Size(availableSize.Width, double.PositiveInfinity));

            var widthWithoutAddress = status.DesiredSize.Width + title.DesiredSize.Width + minIncidentNumberWidth;

            // The address only gets what remains after the title, the status and the number's
            // minimum, and Math.Max keeps that from going negative.
            address.Measure(new Size(Math.Max(0, availableSize.Width - widthWithoutAddress), double.PositiveInfinity));
            incidentNumber.Measure(new Size(Math.Max(minIncidentNumberWidth, availableSize.Width - address.DesiredSize.Width - status.DesiredSize.Width - title.DesiredSize.Width), double.PositiveInfinity));

            var desiredWidth = address.DesiredSize.Width + Math.Max(incidentNumber.DesiredSize.Width, minIncidentNumberWidth) + status.DesiredSize.Width + title.DesiredSize.Width;

            // Example: width 500, title 100, status 80, number minimum 60. The address is offered
            // 260 and wants 200, then the number is offered 120 and wants 150. The total of 530
            // overflows, so the address is measured again in 260 and the number is held at its
            // minimum of 60.
            if (desiredWidth > availableSize.Width)
            {
                var desiredAddressSpace = availableSize.Width - (minIncidentNumberWidth + status.DesiredSize.Width + title.DesiredSize.Width);
                address.Measure(new Size(Math.Max(0, desiredAddressSpace), double.PositiveInfinity));
                incidentNumber.Measure(new Size(minIncidentNumberWidth, double.PositiveInfinity));
            }

            // The reported width never exceeds the available width; the height is that of the
            // tallest of the incident number, address and title.
            return new Size(Math.Min(desiredWidth, availableSize.Width), Math.Max(Math.Max(incidentNumber.DesiredSize.Height, address.DesiredSize.Height), title.DesiredSize.Height));
        }

        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (Children.Count >= 3)
        {
            var title = (FrameworkElement)Children[0];
            var incidentNumber = (FrameworkElement)Children[1];
            var address = (FrameworkElement)Children[2];

            title.Arrange(new Rect(0, 0, title.DesiredSize.Width, title.DesiredSize.Height));
            incidentNumber.Arrange(new Rect(title.DesiredSize.Width, 0, incidentNumber.DesiredSize.Width, incidentNumber.DesiredSize.Height));
            address.Arrange(new Rect(incidentNumber.DesiredSize.Width + title.DesiredSize.Width, 0, address.DesiredSize.Width, address.DesiredSize.Height));

            if (Children.Count >= 4)
            {
                var status = (FrameworkElement)Children[3];
                status.Arrange(new Rect(address.DesiredSize.Width + incidentNumber.DesiredSize.Width + title.DesiredSize.Width, 0, status.DesiredSize.Width, status.DesiredSize.Height));
            }
        }

        return base.ArrangeOverride(finalSize);
    }
}

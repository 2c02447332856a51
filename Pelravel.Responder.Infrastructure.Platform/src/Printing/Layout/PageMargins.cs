/*
 * Read-only margins taken from the constructor in top, bottom, left, right order, which differs
 * from the CSS order of top, right, bottom, left.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public class PageMargins(double top, double bottom, double left, double right) : IPageMargins
{
    public double Top => top;
    public double Bottom => bottom;
    public double Left => left;
    public double Right => right;
}

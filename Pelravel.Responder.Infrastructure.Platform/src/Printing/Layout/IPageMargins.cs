/*
 * Four margin values for a page; NoMargins returns a fresh all-zero PageMargins every time it is
 * read.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public interface IPageMargins
{
    double Top { get; }
    double Bottom { get; }
    double Left { get; }
    double Right { get; }

    public static IPageMargins NoMargins => new PageMargins(0, 0, 0, 0);
}

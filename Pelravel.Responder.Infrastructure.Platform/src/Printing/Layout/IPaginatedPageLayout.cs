/*
 * Contract for layouts with both a width and a height; LayoutType is a default member fixed to
 * Paginated.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public interface IPaginatedPageLayout : IPageLayout
{
    public PageLayoutType LayoutType => PageLayoutType.Paginated;
    
    public double Width { get; }
    public double Height { get; }
}

/*
 * Adds a width to a layout; LayoutType is a default member fixed here to Continuous.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public interface IContinuousPageLayout : IPageLayout
{
    public PageLayoutType LayoutType => PageLayoutType.Continuous;
    
    public double Width { get; }
}

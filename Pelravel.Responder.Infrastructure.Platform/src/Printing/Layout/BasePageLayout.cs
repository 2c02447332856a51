/*
 * Stores the margins shared by every page layout, and leaves each subclass to report its own
 * layout type.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public abstract class BasePageLayout(IPageMargins margins) : IPageLayout
{
    public IPageMargins Margins => margins;

    public abstract PageLayoutType Type { get; }
}

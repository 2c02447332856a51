/*
 * The common contract every layout meets: its margins and which kind of layout it is.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public interface IPageLayout
{
    IPageMargins Margins { get; }
    PageLayoutType Type { get; }
}

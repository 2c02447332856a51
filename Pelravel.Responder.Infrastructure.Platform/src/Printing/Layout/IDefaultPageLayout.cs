/*
 * Default-layout contract; WithNoMargins builds a new DefaultPageLayout with all-zero margins each
 * time it is read.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public interface IDefaultPageLayout : IPageLayout
{
    public PageLayoutType LayoutType => PageLayoutType.Default;
    
    public static IDefaultPageLayout WithNoMargins => new DefaultPageLayout(IPageMargins.NoMargins);
}

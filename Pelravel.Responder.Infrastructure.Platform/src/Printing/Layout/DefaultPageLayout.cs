/*
 * A layout that carries only margins and always reports the Default type.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public class DefaultPageLayout(IPageMargins margins) : BasePageLayout(margins), IDefaultPageLayout
{
    public override PageLayoutType Type => PageLayoutType.Default;
}

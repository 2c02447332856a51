/*
 * A continuous layout: margins plus a single width, with no height, always reporting the
 * Continuous type.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public class ContinuousPageLayout(IPageMargins margins, double width) : BasePageLayout(margins), IContinuousPageLayout
{
    public override PageLayoutType Type => PageLayoutType.Continuous;
    public double Width => width;
}

/*
 * A paginated layout holding margins, a width and a height, passed in that order and stored
 * exactly as given with no range check.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public class PaginatedPageLayout(IPageMargins margins, double width, double height) : BasePageLayout(margins), IPaginatedPageLayout
{
    public override PageLayoutType Type => PageLayoutType.Paginated;
    public double Width => width;
    public double Height => height;
}

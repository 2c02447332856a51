/*
 * Pairs the web content to print with the page layout used to lay it out.
 */
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

namespace Pelravel.Responder.Infrastructure.Platform.Printing;

public interface IPrintable
{
    IWebContent Content { get; }
    IPageLayout PageLayout { get; }
}

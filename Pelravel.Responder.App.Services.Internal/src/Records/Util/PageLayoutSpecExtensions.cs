/*
 * Turns a configured page layout spec into a printing layout. Continuous specs keep their width,
 * paginated specs keep width and height, and any other spec becomes a default layout with margins
 * only; margins are converted in every case.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;
using Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class PageLayoutSpecExtensions
{
    public static IPageLayout ToLayout(this IPageLayoutSpec spec)
    {
        return spec switch
        {
            ContinuousPageLayoutSpec continuousSpec => new ContinuousPageLayout(spec.Margins.ToMargins(), continuousSpec.Width),
            PaginatedPageLayoutSpec paginatedSpec => new PaginatedPageLayout(spec.Margins.ToMargins(), paginatedSpec.Width, paginatedSpec.Height),
            _ => new DefaultPageLayout(spec.Margins.ToMargins())
        };
    }

    /// <summary>
    /// PageMargins receives the values in the order top, bottom, left, right.
    /// </summary>
    private static IPageMargins ToMargins(this PageMarginsSpec spec) => new PageMargins(spec.Top, spec.Bottom, spec.Left, spec.Right);
}

/*
 * Names the three layout kinds that each layout's Type property reports.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing.Layout;

public enum PageLayoutType
{
    Default,
    Continuous,
    Paginated,
}

/*
 * Names the search region and the region that shows an associated record.
 */
namespace Pelravel.Responder.App.ViewModels.Search.Navigation;

public static class SearchRegionNames
{
    public const string SearchRegion = "SearchRegion";
    public const string AssociatedRecordRegion = "AssociatedRecordRegion";
}

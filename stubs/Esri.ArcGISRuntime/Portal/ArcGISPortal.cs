/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a portal of map items
 * and its item search. No portal is reached from here, so a search finds no items.
 */
namespace Esri.ArcGISRuntime.Portal;

public class ArcGISPortal
{
    private ArcGISPortal(Uri uri)
    {
        Uri = uri;
    }

    public Uri Uri { get; }

    public static Task<ArcGISPortal> CreateAsync(Uri portalUri, CancellationToken cancellationToken) =>
        Task.FromResult(new ArcGISPortal(portalUri));

    public Task<PortalQueryResultSet<PortalItem>> FindItemsAsync(PortalQueryParameters queryParameters,
        CancellationToken cancellationToken) =>
        Task.FromResult(new PortalQueryResultSet<PortalItem>([]));
}

public class PortalQueryParameters
{
    private PortalQueryParameters(IReadOnlyList<string> itemIds)
    {
        ItemIds = itemIds;
    }

    public IReadOnlyList<string> ItemIds { get; }

    public static PortalQueryParameters CreateForItemsWithId(params string[] itemIds) => new(itemIds);
}

public class PortalQueryResultSet<T>
{
    internal PortalQueryResultSet(IReadOnlyList<T> results)
    {
        Results = results;
    }

    public IReadOnlyList<T> Results { get; }
}

public class PortalItem
{
    private PortalItem()
    {
    }
}

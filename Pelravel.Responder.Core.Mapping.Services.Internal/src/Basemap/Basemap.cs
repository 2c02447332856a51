/*
 * Shared basemap properties, set once through init accessors or by the subclass constructors.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Basemap;

public abstract class Basemap : IBasemap
{
    public string? EsriId { get; init; }

    public string DisplayName { get; init; }

    public string? ThumbnailUrl { get; init; }
    
    public bool IsSupported { get; init; }
}

/*
 * Holds the signed-in user's layers from the map configuration service, loaded with the session,
 * and tells when a load has replaced them.
 */
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Layers;

public interface IOnlineMapLayerManager : ISessionAware
{
    event EventHandler? LayersLoaded;

    IReadOnlyCollection<IMapLayer>? Layers { get; }
}

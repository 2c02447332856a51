/*
 * Holds the session's offline map package: the map loaded from it, if any, raised through
 * MapLoaded, and whether that map can be routed on.
 */
using System;

namespace Pelravel.Responder.Core.Mapping.Services.Offline
{
    public interface IOfflineMapManager
    {
        event EventHandler MapLoaded;

        /// <summary>
        /// The loaded offline map, or <see langword="null" /> when none is loaded.
        /// </summary>
        IOfflineMap? LoadedMap { get; }

        /// <summary>
        /// Whether the loaded offline map carries a road network to route on.
        /// </summary>
        bool HasValidMapForRouting();
    }
}

using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Mapping.Services.Layers
{
    public interface IMapLayersService
    {
        /// <summary>
        /// Raised when layers change.
        /// </summary>
        event EventHandler<MapLayersServiceState> StateChanged;

        MapLayersServiceState State { get; }

        /// <summary>
        /// Layers to display on the map, or empty list in case of failure.
        /// </summary>
        IReadOnlyCollection<IMapLayer> Layers { get; }

        /// <summary>
        /// Call if a layer failed at runtime and/or retry loading should be attempted.
        /// </summary>
        void RequestLayersRefresh();
    }

    public enum MapLayersServiceState
    {
        NotInitialized, Updating, Initialized
    }
}

/*
 * A layer that groups other layers, with the rule that decides how its children's visibility is
 * set and shown.
 */
using System.Collections.Generic;
using Esri.ArcGISRuntime.Mapping;

namespace Pelravel.Responder.Core.Mapping.Services.Layers
{
    public interface IMapGroupLayer : IMapLayer
    {
        IEnumerable<IMapLayer> Layers { get; }

        MapGroupVisibility GroupVisibility { get; }

        /// <summary>
        /// The map engine's group layer, or null for a group that has none.
        /// </summary>
        GroupLayer ArcGisLayer { get; }
    }

    public enum MapGroupVisibility
    {
        /// <summary>
        /// Each child is shown or hidden on its own.
        /// </summary>
        Independent,
        /// <summary>
        /// The children follow the group, so they are not set one by one.
        /// </summary>
        AllVisible,
        /// <summary>
        /// The group counts as visible when any child is.
        /// </summary>
        AnyVisible,
        /// <summary>
        /// At most one child is shown at a time.
        /// </summary>
        Exclusive
    }
}

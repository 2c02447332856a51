using System;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;

namespace Pelravel.Responder.Core.Mapping.Services.Layers
{
    /// <summary>
    /// Provides access to map layer data.
    /// </summary>
    public interface IMapLayer : IComparable<IMapLayer>
    {
        /// <summary>
        /// The unique identifier of the layer.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The display name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The drawing order of the layer.
        /// As this value is floating point, a client can place another singly specified layer between two others.
        /// </summary>
        double Order { get; }

        /// <summary>
        /// The visibility of the layer, unless overriden by the user.
        /// </summary>
        bool IsVisible { get; }
        
        /// <summary>
        /// Whether to really show the layer in a widget, if shown at all.
        /// </summary>
        bool IsHiddenInWidget { get; }

        /// <summary>
        /// Opacity of the layer, if visible.
        /// </summary>
        double Opacity { get; }

        /// <summary>
        /// The zoom level at which maps should display the layer.
        /// The layer will be visible at scales smaller than (more zoomed in than) this value.
        /// </summary>
        double? MaxScale { get; }

        /// <summary>
        /// The zoom level at which maps should hide the layer.
        /// The layer will be hidden at scales larger than (more zoomed out than) this value.
        /// </summary>
        double? MinScale { get; }

        /// <summary>
        /// Whether the client software has enough information to construct the layer. 
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// Access to the full config spec of the layer.
        /// </summary>
        LayerDto LayerSpec { get; }
    }
}

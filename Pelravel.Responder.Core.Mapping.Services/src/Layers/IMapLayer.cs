using System;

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
        /// The name shown in the layer list.
        /// </summary>
        string Label { get; }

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
        /// Whether the layer has entries to show in a legend.
        /// </summary>
        bool HasLegendInfo { get; }
    }
}

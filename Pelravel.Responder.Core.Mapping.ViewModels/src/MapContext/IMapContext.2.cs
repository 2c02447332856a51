using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

/// <summary>
/// Provides access to commonly used read-only properties and commands in a map view model.
/// </summary>
public interface IMapContext : IDestroyPublisher, IDestructible
{
    /// <summary>
    /// Gets the map controller in the context.
    /// </summary>
    /// <remarks>
    /// If this map context belongs to a map-enabled navigation item that is not currently active
    /// in the navigation hierarchy, the value of this property is
    /// <see langword="null"/>.
    /// </remarks>
    IMapController? Controller { get; }
}

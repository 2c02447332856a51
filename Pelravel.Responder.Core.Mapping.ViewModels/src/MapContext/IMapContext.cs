/*
 * Gives access to one map controller and takes on both the IDestroyPublisher and the IDestructible
 * roles.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

public interface IMapContext : IDestroyPublisher, IDestructible
{
    IMapController Controller { get; }
}

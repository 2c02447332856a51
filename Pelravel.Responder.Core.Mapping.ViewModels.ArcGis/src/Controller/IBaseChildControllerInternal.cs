/*
 * Contract for child controllers: each one receives the internal map controller as its parameter,
 * exposes it as Controller and can be destroyed.
 */
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

public interface IBaseChildControllerInternal : IParameterized<IMapControllerInternal>, IDestructible
{
    IMapControllerInternal Controller { get; }
}

/*
 * A routing command whose request is supplied as a delegate; the second overload also supplies the
 * command's can-execute test.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

public interface IMapRoutingAction
{
    bool IsVisible { get; }

    ActionCommand Command { get; }

    /// Sets the request for routing - uses default which is always true
    void SetRequest(Func<NavigationRequest> requestFunc);

    void SetRequest(Func<NavigationRequest> requestFunc, Func<bool> canExecuteFunc);
}

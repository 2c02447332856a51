/*
 * Message carrying one navigation request, set only through an object initializer.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class RequestNavigationMessage
    {
        public NavigationRequest Request { get; init; }
    }
}

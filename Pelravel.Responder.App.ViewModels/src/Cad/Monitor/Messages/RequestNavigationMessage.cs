/*
 * Message carrying one navigation request, set only through an object initializer.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages
{
    public class RequestNavigationMessage
    {
        public NavigationRequest Request { get; init; }
    }
}

/*
 * Contract for a detail view that can be shown and closed by command; the open and close hooks do
 * nothing unless an implementer overrides them.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public interface ITabDetail
    {
        ActionCommand CloseDetailsCommand { get; }
        ActionCommand ShowDetailsCommand { get; }
        void OnDetailsOpened() { }
        void OnDetailsClosed() { }
    }
}

/*
 * Exposes the book-off command to callers without the concrete action class.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels.Dialogs
{
    public interface ICadBookOffAction
    {
        ActionCommand Command { get; }
    }
}

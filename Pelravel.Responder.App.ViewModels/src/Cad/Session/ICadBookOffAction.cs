/*
 * Describes a destructible book-off action: a label, a tooltip and a command, with a check method
 * and a confirm method.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Cad.Session;

public interface ICadBookOffAction : IDestructible
{
    object Label { get; }
    string Tooltip { get; }
    ActionCommandBase Command { get; }
    bool CanBookOff();
    void ConfirmBookOff();
}

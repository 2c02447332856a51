/*
 * A region holding open dialogs: Show creates dialog type T with parameters, and OpenDialogs,
 * CurrentDialog and HasDialogs describe what remains open.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    public interface IDialogRegion
    {
        event EventHandler<IDialog> DialogClosed;
        event EventHandler<IDialog> DialogOpened;

        IEnumerable<IDialog> OpenDialogs { get; }

        IDialog? CurrentDialog { get; }
        bool HasDialogs { get; }

        void Show<T>(NavigationParameters param) where T : IDialog;

        /// <summary>
        /// Closes by type alone, while the overload below takes the specific dialog instance to
        /// close.
        /// </summary>
        void Close<T>() where T : IDialog;
        void Close<T>(T dialog) where T : IDialog;
        void CloseAll();
    }
}

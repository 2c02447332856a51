/*
 * A named navigation region with one Current view model, which may be null; Navigate shows a view
 * model of type T, GoBack is guarded by CanGoBack, and Navigated reports navigations with
 * NavigationEventArgs.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    public interface IRegion
    {
        public event EventHandler<NavigationEventArgs> Navigated;
        string Name { get; }

        IViewModel? Current { get; }
        bool CanGoBack { get; }

        void GoBack();

        void Navigate<T>() where T : IViewModel;
        void Navigate<T>(NavigationParameters param) where T : IViewModel;
        void ClearJournal();
        void ClearRegion();
    }
}

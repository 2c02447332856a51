/*
 * Named navigation region with a current view model, back navigation guarded by CanGoBack, reset,
 * journal and region clearing, and a Navigated event carrying NavigationEventArgs.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface IRegion
{
    event EventHandler<NavigationEventArgs>? Navigated;

    string Name { get; }

    IViewModel? Current { get; }

    bool CanGoBack { get; }

    void GoBack();

    void ResetToRoot();

    void Navigate<T>() where T : IViewModel;

    void Navigate<T>(NavigationParameters param) where T : IViewModel;

    void ClearJournal();

    void ClearRegion();
}

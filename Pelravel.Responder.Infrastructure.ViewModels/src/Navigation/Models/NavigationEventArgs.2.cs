/*
 * Event data naming the view model navigated away from and the one navigated to, both fixed at
 * construction.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

public class NavigationEventArgs : EventArgs
{
    public NavigationEventArgs(IViewModel navigationFrom, IViewModel navigationTo)
    {
        NavigationFrom = navigationFrom;
        NavigationTo = navigationTo;
    }

    public IViewModel NavigationFrom { get; }
    public IViewModel NavigationTo { get; }
}

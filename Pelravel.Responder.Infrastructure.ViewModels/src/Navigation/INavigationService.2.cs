/*
 * Async navigation contract: NavigateAsync puts a view model of type T into the region named in
 * RegionCollection, with or without NavigationParameters.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    public interface INavigationService
    {
        IRegionCollection RegionCollection { get; }

        Task NavigateAsync<T>(string regionName) where T : IViewModel;
        Task NavigateAsync<T>(string regionName, NavigationParameters param) where T : IViewModel;
    }
}

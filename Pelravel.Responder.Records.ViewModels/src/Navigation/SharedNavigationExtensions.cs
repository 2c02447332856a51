/*
 * Navigation helpers shared by the extension classes. One shows MainViewModel in MainRegion, and
 * the other two return a named region to its root.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;

namespace Pelravel.Responder.Records.ViewModels.Navigation;

public static class SharedNavigationExtensions
{
    public static Task NavigateMainAsync(this INavigationService navigationService)
    {
        return navigationService.NavigateAsync<MainViewModel>("MainRegion");
    }


    /// <summary>
    /// Leaves the region alone when the lookup gives null, when its current view is null or not an
    /// IViewModel, or when that view is already a T. Only in every other case does it go to the
    /// root.
    /// </summary>
    public static void ResetRegionRootIfNotOfType<T>(this INavigationService navigationService, string regionName)
    {
        var region = navigationService.RegionCollection[regionName];

        var current = region?.Current as IViewModel;
        if (current == null)
        {
            return;
        }

        if (current is T)
        {
            return;
        }

        region?.GoToRoot();
    }

    /// <summary>
    /// Goes to the root whenever the region has a current view, with no type check.
    /// </summary>
    public static void ResetRegionRoot(this INavigationService navigationService, string regionName)
    {
        var region = navigationService.RegionCollection[regionName];
        if (region?.Current != null)
        {
            region.GoToRoot();
        }
    }
}

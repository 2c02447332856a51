/*
 * Extension helpers over the navigation service and its regions. They check whether a view model
 * is the current content of a named region, unwind a region's back history, and find view models
 * of a given type. A multi-region is searched across all of its ViewModels, while a plain region
 * checks only Current.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;

public static class CommonNavigationExtensions
{
    /// <summary>
    /// 判断对应区域中，是否存在指定的ViewModel
    /// </summary>
    public static bool IsCurrentNavigationTarget(this INavigationService navigationService,
                                                 string regionName,
                                                 IViewModel viewModel) =>
                                                     navigationService.RegionCollection.ContainsRegionByName(regionName) &&
                                                         Equals(navigationService.RegionCollection[regionName].Current, viewModel);

    public static void GoToRoot(this IRegion region)
    {
        // The loop stops only when CanGoBack turns false, so it relies on each GoBack moving the
        // region one step closer to its first entry.
        while (region.CanGoBack)
        {
            region.GoBack();
        }
    }

    public static bool ContainsViewModelOfType<T>(this IRegion region) where T : IViewModel
    {
        if (region is IMultiRegion multiRegion)
        {
            return multiRegion.ContainsViewModelOfType<T>();
        }
        
        return region.Current is T;
    }
    
    public static bool ContainsViewModelOfType<T>(this IMultiRegion region) where T : IViewModel =>
        region.ViewModels.OfType<T>().Any();

    /// <summary>
    /// Helper to get the current region content or in the case of multi-region, those that match viewmodel type.
    /// </summary>
    public static IEnumerable<T> ViewModelsOfType<T>(this IRegion region) where T : IViewModel
    {
        if (region is IMultiRegion multiRegion)
        {
            // Because this is an iterator, the region is read only when the result is enumerated;
            // a region with no match yields an empty sequence.
            foreach (var result in multiRegion.ViewModels.OfType<T>())
                yield return result;
        }
        else if (region.Current is T result)
        {
            yield return result;
        }
    }
}

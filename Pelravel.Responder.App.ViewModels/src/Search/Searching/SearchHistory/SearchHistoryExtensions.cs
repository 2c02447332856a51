/*
 * Decides which searches appear in the history, builds item and folder view models through the
 * context's parameterized factory, and creates the sorted view those lists are shown through. Both
 * builders pass the same SearchInfo and the shared SearchHistoryFilter, so every item and folder
 * filters against one text and one entity context.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Extensions;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using System.Collections;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

// ISearch related extensions
public static class SearchHistoryExtensions
{
    /// <summary>
    /// When info is not an entity search, every search is shown; otherwise only searches that pass
    /// IsValidEntitySearch are shown.
    /// </summary>
    public static bool ShowSearch(this ISearch search, SearchInfo info)
    {
        return !info.IsEntitySearch || search.IsValidEntitySearch(info);
    }

    /// <summary>
    /// Valid only while responses have not expired and the master entity of the search type equals
    /// info.CurrentEntity.
    /// </summary>
    public static bool IsValidEntitySearch(this ISearch search, SearchInfo info)
    {
        return !search.AreResponsesExpired && search.SearchType.ToMasterEntity() == info.CurrentEntity;
    }

    public static SearchHistoryItemViewModel CreateSearchViewModel(this IUiContext context, 
        ISearch search, 
        SearchInfo info, 
        SearchHistoryFilter filter)
    {
        return context.ParameterizedViewModelFactory
            .CreateViewModel<SearchHistoryItemViewModel, ISearch, SearchInfo, SearchHistoryFilter>(search, info, filter);
    }

    public static SearchHistoryIncidentFolderViewModel CreateFolderViewModel(this IUiContext context, 
        IIncidentFolder folder,
        SearchInfo info,
        SearchHistoryFilter filter)
    {
        return context.ParameterizedViewModelFactory
            .CreateViewModel<SearchHistoryIncidentFolderViewModel, IIncidentFolder, SearchInfo, SearchHistoryFilter>(folder, info, filter);
    }

    public static ICollectionView CreateSearchHistoryCollectionView(this IUiContext context, IList list, bool group)
    {
        var result = context.CollectionViewManager.GetDefaultView(list);
        // Sort keys apply in order: entries whose IsCurrentIncident is true come first, then the
        // newest DateTimeOccurred within each half; live sorting is switched on so the order can
        // follow changes to those properties.
        result.SortDescriptions.Add(new SortDescription(nameof(ISearchHistoryItemViewModel.IsCurrentIncident), SortDirection.Descending));
        result.SortDescriptions.Add(new SortDescription(nameof(ISearchHistoryItemViewModel.DateTimeOccurred), SortDirection.Descending));
        result.IsLiveSorting = true;

        if (group)
        {
            // Grouping uses only the date part, so entries from the same day fall into one group.
            result.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ISearchHistoryItemViewModel.DateOccurred)));
            result.IsLiveGrouping = true;
        }

        return result;
    }
}

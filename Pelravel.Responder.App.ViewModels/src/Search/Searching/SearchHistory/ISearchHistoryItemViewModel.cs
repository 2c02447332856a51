/*
 * One search history entry. ContainsFilter tests it against a history filter, flags report expired
 * results, visibility and the current incident, and ItemUpdated passes the entry itself.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

public interface ISearchHistoryItemViewModel : IDestructible
{
    event EventHandler<ISearchHistoryItemViewModel> ItemUpdated;

    string Id { get; }
    DateTimeOffset? DateOccurred { get; }
    DateTimeOffset? DateTimeOccurred { get; }
    bool ResultsExpired { get; }
    bool ShowItem { get; }
    bool IsCurrentIncident { get; }

    bool ContainsFilter(SearchHistoryFilter filter);
}

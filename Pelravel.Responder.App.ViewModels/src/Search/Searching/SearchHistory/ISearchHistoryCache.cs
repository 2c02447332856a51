/*
 * Search history store, set up with search info and a history filter as view model parameters. It
 * holds item view models in a DynamicData source cache keyed by string id.
 */
using DynamicData;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

public interface ISearchHistoryCache
    : IParameterizedViewModel<SearchInfo, SearchHistoryFilter>,
        IDestructible
{
    SourceCache<ISearchHistoryItemViewModel, string> Cache { get; }
}

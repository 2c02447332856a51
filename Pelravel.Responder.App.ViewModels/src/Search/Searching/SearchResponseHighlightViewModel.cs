/*
 * Wraps one highlighted tag from a search response so it can be shown and clicked, and builds the
 * sorted list of these wrappers. Each wrapper is given the text response it belongs to. Clicking
 * the tag either puts the tag text into that response's search text or, when that search is
 * already active, steps to the next match. The factory extension returns null rather than an empty
 * list when the response has no highlights.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResult;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching;

public class SearchResponseHighlightViewModel(
    ILogger<SearchResponseHighlightViewModel> logger,
    IUiContext uiContext)
    : BaseLoggingViewModel(logger, uiContext), IParameterizedViewModel<ResponseHighlight, SearchResultTextResponseViewModel>
{
    private SearchResultTextResponseViewModel _searchResultTextResponseViewModel = null!;
    public ResponseHighlight Highlight { get; private set; } = null!;

    /// <summary>
    /// A tag found in several places shows its text and its position count through the
    /// BracketSubText resource format; a tag with a single position shows the text alone.
    /// </summary>
    public string TextWithCount => Highlight.Positions.Count > 1
        ? string.Format(Resources.Infrastructure_BracketSubText, Highlight.Text, Highlight.Positions.Count)
        : Highlight.Text;

    private ActionCommandBase? _searchTagCommand;

    /// <summary>
    /// The command is created on first use and cached, so bindings always get the same instance.
    /// </summary>
    public ICommand SearchTagCommand =>
        _searchTagCommand ??= CreateCommand(UserAction.SearchHighlightedTag,
            SearchTag);

    public void Initialize(ResponseHighlight highlight, SearchResultTextResponseViewModel searchResultTextResponseViewModel)
    {
        Highlight = highlight;
        _searchResultTextResponseViewModel = searchResultTextResponseViewModel;
    }

    private void SearchTag()
    {
        // The first click sets the search text. Once the search text matches the tag text, further
        // clicks advance through the matches while MoveNextCommand allows it, and otherwise set
        // the text again.
        if (_searchResultTextResponseViewModel.SearchText == Highlight.Text && _searchResultTextResponseViewModel.MoveNextCommand.CanExecute(null))
        {
            _searchResultTextResponseViewModel.MoveNextCommand.Execute(null);
        }
        else
        {
            _searchResultTextResponseViewModel.SearchText = Highlight.Text;
        }
    }
}

public static class SearchResponseHighlightViewModelExtensions
{
    public static SearchResponseHighlightViewModel CreateHighlightViewModel(
        this IUiContext context, ResponseHighlight highlight, SearchResultTextResponseViewModel searchResultTextResponseViewModel)
        => context.ParameterizedViewModelFactory.CreateViewModel<SearchResponseHighlightViewModel, ResponseHighlight, SearchResultTextResponseViewModel>(highlight, searchResultTextResponseViewModel);

    public static IReadOnlyList<SearchResponseHighlightViewModel>? CreateHighlightViewModels(
        this IUiContext context, ISearchResponse searchResponse, SearchResultTextResponseViewModel highlightSearcher)
    {
        if (searchResponse.Highlights == null || searchResponse.Highlights.Count == 0)
        {
            return null;
        }

        // Sorted from the highest Level value down; OrderByDescending is stable, so tags with
        // equal levels keep the response's order.
        return searchResponse.Highlights
            .Select(x => context.CreateHighlightViewModel(x, highlightSearcher))
            .OrderByDescending(x => x.Highlight.Level)
            .ToList();
    }
}

/*
 * Wraps each highlight of a search response as a clickable tag tied to the text response view
 * model. The extension methods create these tags through the UI context's parameterized factory,
 * passing the highlight and the text response in. SearchTag then either moves to the next match or
 * searches for the tag's own text.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResult;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Search.ViewModels.Searching
{
    public class SearchResponseHighlightViewModel : ViewModelBase, IParameterizedViewModel<ResponseHighlight, SearchResultTextResponseViewModel>
    {
        private SearchResultTextResponseViewModel? _searchResultTextResponseViewModel;
        private ActionCommand? _searchTagCommand;

        public ResponseHighlight Highlight { get; private set; }

        public ActionCommand SearchTagCommand => _searchTagCommand ??= new ActionCommand(SearchTag);

        public void Initialize(ResponseHighlight highlight, SearchResultTextResponseViewModel searchResultTextResponseViewModel)
        {
            Highlight = highlight;
            _searchResultTextResponseViewModel = searchResultTextResponseViewModel;
        }

        private void SearchTag()
        {
            // When the tag's text is already the search text, a click steps to the next match if
            // one is possible, so repeated clicks on one tag walk through its occurrences.
            // Otherwise the tag's text becomes the search text.
            if (_searchResultTextResponseViewModel!.SearchText == Highlight.Text && _searchResultTextResponseViewModel!.MoveNextCommand.CanExecute(null))
            {
                _searchResultTextResponseViewModel!.MoveNextCommand.Execute(null);
            }
            else
            {
                _searchResultTextResponseViewModel!.SearchText = Highlight.Text;
            }
        }
    }

    public static class SearchResponseHighlightViewModelExtensions
    {
        public static SearchResponseHighlightViewModel CreateHighlightViewModel(this IUiContext context,
            ResponseHighlight highlight, SearchResultTextResponseViewModel searchResultTextResponseViewModel)
        {
            return context.ParameterizedViewModelFactory.CreateViewModel<SearchResponseHighlightViewModel, ResponseHighlight, SearchResultTextResponseViewModel>(highlight, searchResultTextResponseViewModel);
        }

        public static IReadOnlyList<SearchResponseHighlightViewModel>? CreateHighlightViewModels(this IUiContext context,
            ISearchResponse searchResponse, SearchResultTextResponseViewModel? highlightSearcher)
        {
            // A null or empty highlight list gives null rather than an empty list.
            if (searchResponse.Highlights == null || searchResponse.Highlights.Count == 0)
            {
                return null;
            }

            // Highlights are sorted by Level, highest first. LINQ ordering is stable, so
            // highlights with equal levels keep the order the response gave them.
            return searchResponse.Highlights
                .Select(x => CreateHighlightViewModel(context, x, highlightSearcher))
                .OrderByDescending(x => x.Highlight.Level)
                .ToList();
        }
    }
}

/*
 * Shows the full detail of one search response as a text response section, image sections and one
 * entry per result. OnNavigatedTo reads the response, and an optional model to preselect, from the
 * navigation parameters. It builds the child view models through the parameterized factory and
 * then picks the selected item from Sections. Destroy destroys the image responses and each result
 * view model.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Base;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResult;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses;
using Pelravel.Responder.Search.ViewModels.Properties;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResult
{
    public class CqSearchResultViewModel : BaseNavigationSearchContextAware
    {
        private ISearchResponse? _searchResponse;
        private SearchResultTextResponseViewModel? _textResponse;
        private ImageResponsesViewModel _imageResponses;
        private IReadOnlyList<SearchResultViewModel>? _results;

        public CqSearchResultViewModel(IUiContext context) : base(context)
        {
        }

        /// <summary>
        /// Yields in a fixed order: the text response only when it has a response, then every
        /// image, then every result. The sequence is rebuilt on each enumeration.
        /// </summary>
        public IEnumerable<ViewModelBase> Sections
        {
            get
            {
                if (_textResponse.HasResponse)
                {
                    yield return _textResponse;
                }

                foreach (var image in _imageResponses.Images)
                {
                    yield return image;
                }

                foreach (var result in _results)
                {
                    yield return result;
                }
            }
        }

        private ViewModelBase? _selectedItem;

        public ViewModelBase? SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            _searchResponse = p.Get<ISearchResponse>("SearchResponse");

            var selectedModel = p.Get<object?>("SearchResultModel");
            
            Title = _searchResponse.DataSource;
            // Every result shares one group label built from the total count, so for 12 results
            // the resource format is filled with 12.
            var resultGroup = string.Format(Resources.Search_ResultCount, _searchResponse.Results.Count);
            
            _textResponse = UiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultTextResponseViewModel, ISearchResponse>(_searchResponse);
            _imageResponses = UiContext.ParameterizedViewModelFactory.CreateViewModel<ImageResponsesViewModel, SearchContext, ISearchResponse>(Context, _searchResponse);
            _results = _searchResponse.Results.Select(x => CreateSearchResultViewModel(Context, x, resultGroup)).ToList();

            // Selection runs last because it searches the child view models that were just built.
            SetSelected(selectedModel);
        }

        private void SetSelected(object? model)
        {
            // An image model selects the image entry whose Image equals it, and a result model
            // selects the result entry whose SearchResult equals it.
            if (model is IImageSearchResult image)
            {
                SelectedItem = _imageResponses.Images.FirstOrDefault(x => Equals(x.Image, image));
            }

            // These checks are not exclusive, so a model that implements both interfaces ends up
            // with the result match.
            if (model is ISearchResult result)
            {
                SelectedItem = _results.FirstOrDefault(x => Equals(x.SearchResult, result));
            }

            // With no model, a model of neither kind or no match, the first section is selected.
            // That is the text response when it has one.
            SelectedItem ??= Sections.FirstOrDefault();
        }

        private SearchResultViewModel CreateSearchResultViewModel(SearchContext searchContext, ISearchResult model, string group)
        {
            var viewModel = UiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultViewModel, SearchContext, ISearchResult>(searchContext, model);
            viewModel.Group = group;
            return viewModel;
        }


        public override void Destroy()
        {
            base.Destroy();
            _imageResponses?.Destroy();
            _results?.ForEach(x => x.Destroy());
        }
    }
}

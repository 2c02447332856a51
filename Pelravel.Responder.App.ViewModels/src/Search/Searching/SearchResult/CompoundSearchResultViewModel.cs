/*
 * Builds one combined result page from navigation parameters and picks the item to select on it.
 * Navigation reads an IsRms flag. The RMS path shows a single record with its associated records,
 * and the other path shows the text response, the images and every result, each result grouped
 * under a count label. Sections yields these parts in display order, SetSelected matches the
 * passed model against them and falls back to the first section, and Destroy tears down the
 * created children.
 */
using System.Collections.Generic;
using System.Linq;

using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.Responses;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResult;

public class CompoundSearchResultViewModel(ILogger<CompoundSearchResultViewModel> logger, IUiContext context) : BaseNavigationSearchContextAware(logger, context)
{
    private SearchResultTextResponseViewModel? _textResponse;
    private ImageResponsesViewModel? _imageResponses;
    private IReadOnlyList<SearchResultViewModel> _results = null!;
    private BaseViewModel? _selectedItem;
    private bool _isRms;
    private AssociatedRecordsResponseViewModel? _associatedRecords;

    /// <summary>
    /// The order is fixed: text response, each image, the results, then associated records. Parts
    /// without content are skipped, so an empty text response or image set adds nothing.
    /// </summary>
    public IEnumerable<BaseViewModel> Sections
    {
        get
        {
            if (HasTextResponse)
            {
                yield return _textResponse!;
            }

            if (HasImageResponse)
            {
                foreach (var imageResponse in _imageResponses!.Images)
                {
                    yield return imageResponse;
                }
            }

            foreach (var result in _results)
            {
                yield return result;
            }

            if (HasAssociatedRecords)
            {
                yield return _associatedRecords!;
            }
        }
    }

    public BaseViewModel? SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    /// <summary>
    /// True only when there is text and there are neither images nor results.
    /// </summary>
    public bool HasOnlyTextResponse => HasTextResponse && !_imageResponses!.HasImages && _results.Count == 0;
    private bool HasTextResponse => _textResponse is { HasResponse: true };
    private bool HasImageResponse => _imageResponses is { HasImages: true };
    private bool HasAssociatedRecords => _associatedRecords is { HasRecords: true };

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // Parameters are read by name, so the navigating side must supply IsRms and, depending on
        // the path, either SearchResponse with SearchResultModel or SearchResult.
        _isRms = p.Get<bool>("IsRms");

        if (_isRms)
        {
            SetRmsProperties(p);
        }
        else
        {
            SetCqProperties(p);
        }
    }

    private void SetCqProperties(NavigationParameters p)
    {
        var searchResponse = p.Get<ISearchResponse>("SearchResponse");
        var searchResultModel = p.Get<object>("SearchResultModel");

        Title = searchResponse.DataSource;
        // Every result gets the same group label, built from the result count; for example, three
        // results format Search_ResultCount with 3.
        var resultGroup = string.Format(Resources.Search_ResultCount, searchResponse.Results.Count);

        _textResponse = UiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultTextResponseViewModel, ISearchResponse>(searchResponse);
        _imageResponses = UiContext.ParameterizedViewModelFactory.CreateViewModel<ImageResponsesViewModel, SearchInfo, ISearchResponse>(Info, searchResponse);
        _results = searchResponse.Results.Select(x => CreateSearchResultViewModel(Info, x, resultGroup)).ToList();

        SetSelected(searchResultModel);
    }

    private void SetRmsProperties(NavigationParameters p)
    {
        var searchResult = p.Get<ISearchResult>("SearchResult");
        Title = Resources.Search_RMS;
        // The RMS title also serves as the group label of the only result.
        _results = [CreateSearchResultViewModel(Info, searchResult, Title)];
        _associatedRecords = UiContext.ParameterizedViewModelFactory
            .CreateViewModel<AssociatedRecordsResponseViewModel, ISearchResult>(searchResult);
        SetSelected(searchResult);
    }

    /// <summary>
    /// Checks run in order: an image match, then a result match, which replaces the image choice
    /// when the model is both kinds. If nothing matched, including when the model is null, the
    /// first section in Sections order is selected.
    /// </summary>
    private void SetSelected(object? model)
    {
        if (model is IImageSearchResult image)
        {
            SelectedItem = _imageResponses!.Images.FirstOrDefault(x => Equals(x.Image, image));
        }

        if (model is ISearchResult result)
        {
            SelectedItem = _results.FirstOrDefault(x => Equals(x.SearchResult, result));
        }

        if (SelectedItem == null)
        {
            // When Sections is also empty, SelectedItem stays null.
            SelectedItem = Sections.FirstOrDefault();
        }
    }

    private SearchResultViewModel CreateSearchResultViewModel(SearchInfo searchInfo, ISearchResult model, string group)
    {
        var searchResult = UiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultViewModel, SearchInfo, ISearchResult>(searchInfo, model);
        searchResult.Group = group;
        return searchResult;
    }

    public override void Destroy()
    {
        base.Destroy();
        _imageResponses?.Destroy();
        _results?.ForEach(x => x.Destroy());
        _associatedRecords?.Destroy();
    }
}

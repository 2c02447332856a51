/*
 * View model for one image result in a search response, created through the parameterized view
 * model factory from the search context, the response and the image result. Initialize loads the
 * result's values and copies its caption and image data, and the creator sets Group afterwards.
 * Details are always available and open the result page for this image.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.CompilerServices;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Navigation;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses;
public class ImageResponseViewModel
    : BaseSearchResponseElementViewModel, IParameterizedViewModel<SearchContext, ISearchResponse, IImageSearchResult>
{
    private string _group;

    public ImageResponseViewModel(ILogger<BaseSearchResponseElementViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    public IImageSearchResult Image { get; private set; }

    public string Caption { get; private set; }

    public string ImageData { get; private set; }

    public string Group
    {
        get => _group;
        set => SetProperty(ref _group, value);
    }

    public void Initialize(SearchContext context, ISearchResponse response, IImageSearchResult imageSearchResult)
    {
        base.Initialize(context, response);
        Image = imageSearchResult;

        // Values are loaded before Caption and ImageData are read from the result.
        imageSearchResult.LoadValues();
        Caption = imageSearchResult.Caption.ConcatenateWithNewlines();
        ImageData = imageSearchResult.ImageData;
    }

    public override bool CanShowDetail()
    {
        return true;
    }

    public override void ShowDetail()
    {
        // The image is passed so the result page opens on this particular image.
        UiContext.NavigationService.NavigateCqResultAsync(Context, Model, Image);
    }
}

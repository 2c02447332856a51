/*
 * Turns every image result of a search response into a child ImageResponseViewModel. Each child is
 * created through the parameterized factory and tagged with the same group label.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Properties;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses
{
    public class ImageResponsesViewModel : BaseSearchResponseElementViewModel
    {
        public ImageResponsesViewModel(ILogger<ImageResponsesViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }

        public List<ImageResponseViewModel> Images { get; private set; }

        /// <summary>
        /// False until Initialize runs, since Images starts null, and also false for a response
        /// with no image results.
        /// </summary>
        public bool HasImages => Images != null && Images.Any();

        public override void Initialize(SearchContext context, ISearchResponse model)
        {
            base.Initialize(context, model);

            // The count text is formatted once and shared. For example, a response with three
            // image results gives three items whose Group is the same text formatted with 3.
            var formatted = string.Format(Resources.Search_ImageReturnCount, model.ImageResults.Count);
            Images = model.ImageResults.Select(x => CreateImage(context, model, x, formatted)).ToList();
        }

        private ImageResponseViewModel CreateImage(SearchContext context, ISearchResponse model, IImageSearchResult result, string group)
        {
            var viewModel = UiContext.ParameterizedViewModelFactory
                .CreateViewModel<ImageResponseViewModel, SearchContext, ISearchResponse, IImageSearchResult>(context, model, result);

            viewModel.Group = group;
            return viewModel;
        }
    }
}

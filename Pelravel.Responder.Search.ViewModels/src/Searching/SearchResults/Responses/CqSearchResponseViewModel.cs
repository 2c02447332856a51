/*
 * Common-query response view model that adds text, image and failure parts, each built by the
 * factory from the same context and response. It orders these parts with the result cards into
 * SeparatedItems for display. Destroy tears down the cards through the base and then each part.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses
{
    public class CqSearchResponseViewModel : BaseSearchResponseViewModel
    {
        public CqSearchResponseViewModel(ILogger<BaseSearchResponseElementViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }

        public TextResponseViewModel TextResponse { get; private set; }
        public ImageResponsesViewModel ImageResponses { get; set; }
        public FailureResponseViewModel FailureResponse { get; private set; }

        /// <summary>
        /// Rebuilt on every read.
        /// </summary>
        public IEnumerable<ViewModelBase> SeparatedItems => GenerateSeparatedItems();

        public override void Initialize(SearchContext context, ISearchResponse model)
        {
            base.Initialize(context, model);

            TextResponse = UiContext.ParameterizedViewModelFactory
                .CreateViewModel<TextResponseViewModel, SearchContext, ISearchResponse>(context, model);
            
            ImageResponses = UiContext.ParameterizedViewModelFactory
                .CreateViewModel<ImageResponsesViewModel, SearchContext, ISearchResponse>(context, model);
            
            FailureResponse = UiContext.ParameterizedViewModelFactory
                .CreateViewModel<FailureResponseViewModel, SearchContext, ISearchResponse>(context, model);
        }

        public override void Destroy()
        {
            base.Destroy();

            TextResponse?.Destroy();
            ImageResponses?.Destroy();
            FailureResponse?.Destroy();
        }

        /// <summary>
        /// A response whose failure part has an error yields only that part. Otherwise it yields
        /// the text plus a separator if there is text, the images if there are any, then the result
        /// cards with a separator between neighbours but not after the last. Example: text, no
        /// images and three cards give text, separator, card 0, separator, card 1, separator, card
        /// 2. New separator objects are created on each enumeration.
        /// </summary>
        private IEnumerable<ViewModelBase> GenerateSeparatedItems()
        {
            if (FailureResponse.HasError)
            {
                yield return FailureResponse;
                yield break;
            }

            if (TextResponse.HasResponse)
            {
                yield return TextResponse;
                yield return new SeparatorMenuItemViewModel(Logger);
            }
            
            if (ImageResponses.HasImages)
            {
                yield return ImageResponses;
            }

            for (var x = 0; x < Results.Count; x ++)
            {
                yield return Results[x];
                if (x < Results.Count - 1)
                {
                    yield return new SeparatorMenuItemViewModel(Logger);
                }
            }

        }
    }
}

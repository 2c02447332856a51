/*
 * Failure part of a response: copies the raw response lines, error title and error flag from the
 * model and picks a single error message to show. Detail navigation is offered only when the raw
 * response has more than one line.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Navigation;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses
{
    public class FailureResponseViewModel : BaseSearchResponseElementViewModel
    {
        public FailureResponseViewModel(ILogger<FailureResponseViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }

        public string Title { get; private set; }
        public IReadOnlyCollection<string> RawResponse { get; private set; }
        public string ErrorMessage { get; private set; }
        public bool HasError { get; private set; }
        public bool IsSimpleError => HasError && !HasMultilineRawResponse;
        /// <summary>
        /// A null RawResponse does not compare as greater than one, so this is false.
        /// </summary>
        public bool HasMultilineRawResponse => RawResponse?.Count > 1;

        public override void Initialize(SearchContext context, ISearchResponse model)
        {
            base.Initialize(context, model);
            RawResponse = model.RawResponse;
            // Exactly one raw line becomes the message; a null, empty or multi-line raw response
            // falls back to the alert summary's ErrorSummary.
            ErrorMessage = RawResponse?.Count == 1
                ? RawResponse.ElementAt(0)
                : model.AlertSummary.ErrorSummary;
            Title = model.AlertSummary.ErrorTitle;
            HasError = model.AlertSummary.HasError;
        }

        public override bool CanShowDetail()
        {
            return HasMultilineRawResponse;
        }

        public override void ShowDetail()
        {
            UiContext.NavigationService.NavigateCqResultAsync(Context, Model, null);
        }
    }
}

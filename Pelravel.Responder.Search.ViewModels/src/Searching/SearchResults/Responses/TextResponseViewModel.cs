/*
 * View model for a text search response. Initialize copies the raw response lines, orders the
 * highlights, and picks a title based on the response type. Details are available only when the
 * raw response has content, and they open the result page without an image.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Properties;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses
{
    public class TextResponseViewModel : BaseSearchResponseElementViewModel
    {
        private IReadOnlyList<ResponseHighlight> _highlights;

        public TextResponseViewModel(ILogger<TextResponseViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }


        public IReadOnlyCollection<string> RawResponse { get; private set; }

        /// <summary>
        /// False before Initialize and for a missing or empty raw response, and this also disables
        /// ShowDetail through CanShowDetail.
        /// </summary>
        public bool HasResponse => RawResponse != null && RawResponse.Count > 0;

        public string Title { get; private set; }

        public IReadOnlyList<ResponseHighlight> Highlights
        {
            get => _highlights;
            private set => SetProperty(ref _highlights, value);
        }

        public override void Initialize(SearchContext context, ISearchResponse model)
        {
            base.Initialize(context, model);
            // Highlights become null when absent or empty, and are otherwise sorted from the
            // highest Level down; for example, levels 1, 3, 2 become 3, 2, 1.
            Highlights = model.Highlights == null || model.Highlights.Count == 0
                ? null
                : model.Highlights.OrderByDescending(x => x.Level).ToList();

            RawResponse = model.RawResponse;
            // An error response gets the no-records title, and any other response type gets the
            // text-return title.
            Title = model.ResponseType == SearchResponseType.Error ? Resources.Search_NoRecordResults : Resources.Search_TextReturn;
        }

        public override bool CanShowDetail()
        {
            return HasResponse;
        }

        public override void ShowDetail()
        {
            // Null is passed in the image position because this response has no image result.
            UiContext.NavigationService.NavigateCqResultAsync(Context, Model, null);
        }
    }

}

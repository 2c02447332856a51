/*
 * Search response view model that adds nothing to its base. The factory creates this type for
 * responses whose database category is Rms.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses
{
    public class RmsSearchResponseViewModel : BaseSearchResponseViewModel
    {
        public RmsSearchResponseViewModel(ILogger<RmsSearchResponseViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }
    }

}

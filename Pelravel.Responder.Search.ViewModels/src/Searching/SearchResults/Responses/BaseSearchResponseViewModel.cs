/*
 * Response view model that exposes the response's Id and IsNew and builds one summary card per
 * result. Before Initialize, Id is null and IsNew is false, because both read Model null-safely.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses
{
    public class BaseSearchResponseViewModel : BaseSearchResponseElementViewModel
    {
        public BaseSearchResponseViewModel(ILogger<BaseSearchResponseElementViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }

        public virtual string Id => Model?.Id;
        public bool IsNew => Model?.IsNew ?? false;
        public List<SearchResultSummaryCardViewModel> Results { get; private set; }
        
        public override void Initialize(SearchContext context, ISearchResponse model)
        {
            base.Initialize(context, model);
            
            // Cards are created through the factory in the order of model.Results, all sharing the
            // same context.
            Results = model.Results
                .Select(x => UiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultSummaryCardViewModel, SearchContext, ISearchResult>(context, x))
                .ToList();
        }

        public override void Destroy()
        {
            base.Destroy();
            // Results is null if Initialize never ran, hence the null check.
            Results?.ForEach(x => x.Destroy());
        }
    }
}

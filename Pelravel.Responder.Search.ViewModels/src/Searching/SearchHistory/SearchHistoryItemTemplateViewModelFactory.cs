/*
 * Builds a SearchHistoryItemViewModel for one search and its search context. Each new item gets
 * the navigation, messaging and UI-context services held by this factory, plus a new typed logger.
 * The public entry point takes both inputs as a single tuple to fit the generic factory interface,
 * then unpacks it into the private overload.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dispatch;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchHistory
{
    public class
        SearchHistoryItemViewModelFactory : IViewModelFactory<SearchHistoryItemViewModel,
        (ISearch, SearchContext)>
    {
        private readonly INavigationService _navigator;
        private readonly IMessenger _messenger;
        private readonly ILoggerFactory _loggerFactory;
        private readonly IUiContext _uiContext;

        public SearchHistoryItemViewModelFactory(INavigationService navigator,
            IMessenger messenger, IUiContext uiContext, ILoggerFactory loggerFactory)
        {
            _navigator = navigator;
            _messenger = messenger;
            _loggerFactory = loggerFactory;
            _uiContext = uiContext;
        }

        /// <summary>
        /// Item1 must be the search and Item2 its context, because they are passed on by position.
        /// </summary>
        public SearchHistoryItemViewModel CreateViewModel((ISearch, SearchContext) param)
        {
            return CreateViewModel(param.Item1, param.Item2);
        }

        private SearchHistoryItemViewModel CreateViewModel(ISearch search, SearchContext context)
        {
            // A new logger is created for each item, while the navigator, messenger and UI context
            // are shared by every item this factory builds.
            return new SearchHistoryItemViewModel(search, _navigator, _messenger, _uiContext,
                _loggerFactory.CreateLogger<SearchHistoryItemViewModel>(), context);
        }
    }
}

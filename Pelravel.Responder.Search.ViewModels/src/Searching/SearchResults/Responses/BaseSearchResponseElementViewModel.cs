/*
 * Base for view models that display part of one search response. The logger and UI context come
 * from the constructor, while Context and Model are set only by Initialize, which subclasses
 * override and call first. ShowDetailCommand is created once on first read and wired to the
 * virtual ShowDetail and CanShowDetail. By default these do nothing and report false, so detail
 * stays disabled unless a subclass overrides them.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses
{
    public abstract class BaseSearchResponseElementViewModel : ViewModelBase, IParameterizedViewModel<SearchContext, ISearchResponse>
    {
        protected BaseSearchResponseElementViewModel(ILogger<BaseSearchResponseElementViewModel> logger, IUiContext uiContext)
        {
            Logger = logger;
            UiContext = uiContext;
        }

        #region Properties

        public ILogger Logger { get; }
        public IUiContext UiContext { get;  }
        public ISearchResponse Model { get; private set; }
        public SearchContext Context { get; private set; }
        private ActionCommand _showDetailCommand;
        #endregion Properties

        #region Commands

        public ActionCommand ShowDetailCommand => _showDetailCommand ?? (_showDetailCommand = new ActionCommand(
            ShowDetail,
            CanShowDetail));

        #endregion Commands

        #region Methods

        public virtual void Initialize(SearchContext context, ISearchResponse model)
        {
            Context = context;
            Model = model;
        }


        public virtual bool CanShowDetail()
        {
            return false;
        }

        public virtual void ShowDetail()
        {
        }
        
        /// <summary>
        /// The default has nothing to release; the overrides shown call it before destroying their
        /// own children.
        /// </summary>
        public virtual void Destroy()
        {

        }

        #endregion Methods
    }
}

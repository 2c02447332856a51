/*
 * Maintains the result rows of one search: one view model per database the search reports, a row
 * for each of the RMS and common-query categories while that category has no results, and an error
 * row. Initialize stores the search, subscribes to its DatabasesUpdated and StateUpdated events
 * and runs both update passes once; the handlers re-run those passes through the UI dispatch
 * service. DisplayItems is rebuilt on every read, so each change ends with a property-changed
 * notice for it, and Destroy unsubscribes and tears down the database rows.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase
{
    public class SearchDatabaseCollectionViewModel : OrderedObservableCollection<SearchDatabaseViewModel>, 
        IParameterizedViewModel<SearchInfo, ISearch>
    {
        private readonly IUiContext _uiContext;
        private readonly SearchDatabaseCategoryViewModel _rmsState;
        private readonly SearchDatabaseCategoryViewModel _cqState;
        private readonly SearchErrorStateViewModel _errorState;
        private SearchInfo _searchContext;
        private ISearch _search;

        /// <summary>
        /// The base gets DatabaseOrigin.Source as each row's key, the same value UpdateDatabases
        /// tests with ContainsKey so that no database is added twice.
        /// </summary>
        public SearchDatabaseCollectionViewModel(ILogger<SearchDatabaseCollectionViewModel> logger, IUiContext uiContext) 
            : base(logger, x => x.DatabaseOrigin.Source)
        {
            _uiContext = uiContext;

            _rmsState = new SearchDatabaseCategoryViewModel(uiContext.LoggerFactory.CreateLogger<SearchDatabaseCategoryViewModel>(), uiContext,
                new SearchDatabaseGroupViewModel(SearchDatabaseCategory.Rms));
            _cqState = new SearchDatabaseCategoryViewModel(uiContext.LoggerFactory.CreateLogger<SearchDatabaseCategoryViewModel>(), uiContext,
                new SearchDatabaseGroupViewModel(SearchDatabaseCategory.CommonQuery));
            _errorState = new SearchErrorStateViewModel(ReSubmitSearch);
        }

        public IEnumerable<ViewModelBase> DisplayItems => GenerateDisplayItems();

        /// <summary>
        /// Must run before any member that reads _search.
        /// </summary>
        public void Initialize(SearchInfo searchContext, ISearch search)
        {
            _searchContext = searchContext;
            _search = search;
            _search.DatabasesUpdated += SearchOnDatabasesUpdated;
            _search.StateUpdated += SearchOnStateUpdated;

            UpdateDatabases();
            UpdateSearchState();
        }
        
        private void ReSubmitSearch() 
        {
            // Rows are destroyed before Clear drops them, so their subscriptions to the old
            // databases and groups are removed. The submit task below is not awaited, so
            // UpdateSearchState runs right after the submit starts.
            Items.ForEach(DestroyDatabase);
            Clear();
            _rmsState.ResetState();
            _cqState.ResetState();
            _search.SubmitAsync();
            UpdateSearchState();
        }


        /// <summary>
        /// A failed submission yields only the error row. Otherwise the order is: the RMS row if it
        /// has no results, the database rows in collection order, then the CQ row if it has no
        /// results. Example: with no databases this gives [RMS row, CQ row]; with one RMS database
        /// it gives [database, CQ row].
        /// </summary>
        private IEnumerable<ViewModelBase> GenerateDisplayItems()
        {
            if (_search.SearchState == SearchState.FailedToSubmit)
            {
                yield return _errorState;
                yield break;
            }
        
            if (!_rmsState.HasResults)
            {
                yield return _rmsState;
            }

            foreach (var item in Items)
            {
                yield return item;
            }

            if (!_cqState.HasResults)
            {
                yield return _cqState;
            }
        }

        private void SearchOnStateUpdated(object sender, System.EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateSearchState);
        }

        /// <summary>
        /// Signalling DisplayItems makes bindings re-run the error-or-rows choice in
        /// GenerateDisplayItems.
        /// </summary>
        public void UpdateSearchState()
        {
            _rmsState.UpdateStateFromSearch(_search);
            _cqState.UpdateStateFromSearch(_search);
            _errorState.UpdateStateFromSearch(_search);
            RaisePropertyChanged(nameof(DisplayItems));
        }
        
        private void SearchOnDatabasesUpdated(object sender, System.EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateDatabases);
        }

        private void UpdateDatabases()
        {
            // Existing rows are kept and none are removed here.
            _search.Databases
                .Where(x => !ContainsKey(x.Source))
                .ForEach(AddDatabase);
        }
        
        private void AddDatabase(ISearchDatabase database)
        {
            var category = database.DatabaseCategory == SearchDatabaseCategory.Rms ? _rmsState : _cqState;

            var searchDatabaseViewModel = _uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchDatabaseViewModel, SearchInfo, ISearchDatabase, SearchDatabaseGroupViewModel>(_searchContext, database, category.Group);
            // Setting HasResults removes the category's own row from DisplayItems; an RMS category
            // is also marked Complete when its first database arrives.
            category.HasResults = true;
            if (category.IsRms)
            {
                category.State = SearchDatabaseCategoryState.Complete;
            }
            Add(searchDatabaseViewModel);
            
            RaisePropertyChanged(nameof(DisplayItems));
        }

        private void DestroyDatabase(SearchDatabaseViewModel database)
        {
            database.Destroy();
        }

        public void Destroy()
        {
            _search.DatabasesUpdated -= SearchOnDatabasesUpdated;
            _search.StateUpdated -= SearchOnStateUpdated;

            Items.ForEach(DestroyDatabase);
        }
    }
}

/*
 * Tracks how far a search has got through one database category and reports to the owning group
 * whether that category is still in progress. Every state change made through the State setter
 * pushes the new in-progress flag to the group. Pushes only happen when SetProperty reports a
 * change. UpdateStateFromSearch maps the overall search state onto the category only while it is
 * not started or searching. Complete, Error and NotSearched therefore stay fixed until ResetState
 * puts the category back to NotStarted.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Dss.API.Common;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.SearchDatabase
{
    public class SearchDatabaseCategoryViewModel : ViewModelBase
    {
        public SearchDatabaseCategoryViewModel(SearchDatabaseGroupViewModel group)
        {
            // The field is set directly rather than through the setter, so the group is updated
            // explicitly on the next line. NotStarted counts as in progress, so a new category
            // immediately marks its group as searching.
            _state = SearchDatabaseCategoryState.NotStarted;
            Group = group;
            UpdateGroupState();
        }

        public SearchDatabaseGroupViewModel Group { get; }

        public bool IsRms => Group?.IsRms ?? false;

        public SearchDatabaseCategoryState State
        {
            get => _state;
            set
            {
                if (SetProperty(ref _state, value))
                {
                    UpdateGroupState();
                }
            }
        }

        /// <summary>
        /// Both NotStarted and Searching count as in progress. Complete, Error and NotSearched do
        /// not.
        /// </summary>
        private bool IsInProgress => _state is SearchDatabaseCategoryState.NotStarted or SearchDatabaseCategoryState.Searching;

        public bool HasResults
        {
            get => _hasResults;
            set => SetProperty(ref _hasResults, value);
        }

        public void ResetState()
        {
            State = SearchDatabaseCategoryState.NotStarted;
            HasResults = false;
        }

        public void UpdateStateFromSearch(ISearch search)
        {
            // A search that has moved past Pending without touching this category marks it
            // NotSearched. That also makes IsInProgress false, so the mapping below is skipped.
            if (search.SearchState != SearchState.Pending && !search.HasSearchedDatabaseCategory(Group.Category))
            {
                State = SearchDatabaseCategoryState.NotSearched;
            }

            if (IsInProgress)
            {
                // Example: state Searching and search Complete gives Complete. If a later search
                // reports InProgress, the state stays Complete because IsInProgress is now false.
                // Unlisted search states leave the state unchanged.
                State = search.SearchState switch
                {
                    SearchState.Complete => SearchDatabaseCategoryState.Complete,
                    SearchState.InProgress => SearchDatabaseCategoryState.Searching,
                    SearchState.Pending => SearchDatabaseCategoryState.NotStarted,
                    SearchState.Error => SearchDatabaseCategoryState.Error,
                    _ => State,
                };
            }
        }

        private void UpdateGroupState()
        {
            // Group may be null, so the flag is only pushed when a group exists.
            if (Group != null)
            {
                Group.IsSearching = IsInProgress;
            }
        }

        private SearchDatabaseCategoryState _state;
        private bool _hasResults;
    }
}

/*
 * Holds one database category's search status and whether it has results, and mirrors its progress
 * into its group. UpdateStateFromSearch derives the state from an ISearch. Every change to State,
 * and construction, sets the group's IsSearching flag from this category.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase;

/// <summary>
/// View model that can be checked/unchecked in a selection list
/// </summary>
public class SearchDatabaseCategoryViewModel : SearchDatabaseBaseSelectableViewModel
{
    private SearchDatabaseCategoryState _state;
    private bool _hasResults;

    public SearchDatabaseCategoryViewModel(
        ILogger<SearchDatabaseCategoryViewModel> logger,
        IUiContext uiContext,
        SearchDatabaseGroupViewModel group)
        : base(logger, uiContext)
    {
        // NotStarted counts as in progress, so the constructor marks the group as searching at
        // once.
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
    /// NotStarted counts as in progress along with Searching, so a category stays in progress until
    /// it reaches a result state or NotSearched.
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
        // If search state is not "UN_SUBMITTED" and if this category was not searched, set state to "NOT_SEARCHED".
        if (search.SearchState != SearchState.UnSubmitted && !search.HasSearchedDatabaseCategory(Group.Category))
        {
            State = SearchDatabaseCategoryState.NotSearched;
        }

        if (IsInProgress)
        {
            // Only in-progress categories follow the search's overall state; a category already
            // Complete, Error or NotSearched keeps it until ResetState sets it back to NotStarted.
            State = search.SearchState switch
            {
                SearchState.Complete => SearchDatabaseCategoryState.Complete,
                SearchState.InProgress => SearchDatabaseCategoryState.Searching,
                SearchState.UnSubmitted => SearchDatabaseCategoryState.NotStarted,
                SearchState.FailedToSubmit => SearchDatabaseCategoryState.Error,
                _ => State
            };
        }
    }

    private void UpdateGroupState()
    {
        if (Group != null)
        {
            // A null group is skipped, so a category without a group only tracks its own state.
            Group.IsSearching = IsInProgress;
        }
    }
}

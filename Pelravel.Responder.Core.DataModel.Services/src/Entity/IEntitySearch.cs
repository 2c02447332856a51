/*
 * Tracks an entity search for a form field through states from no search, to searching, to
 * completed, linked, dismissed or failed. It raises StateChanged when the state moves and
 * CompleteStatusChanged when the completeness changes. Results and SearchIssue are both nullable,
 * so readers must handle a search with no results object or no issue.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public enum EntitySearchState
{
    // No search intention.
    None,
    
    // Search active.
    Searching,
    
    // Search completed.
    SearchComplete,
    
    // Search found a single entity that has already been linked and can't be changed until the search is reset.
    Linked,
    
    // Search found a single entity that has already been dismissed and can't be changed until the search is reset.
    Dismissed,
    
    // Search failed for any technical reason.
    Failed
}

public interface IEntitySearch
{
    // The state determines the logic flow of the search results
    event EventHandler StateChanged;
    event EventHandler CompleteStatusChanged;
    EntitySearchState State { get; }

    // Depending on the search state, the data should automatically show one of the following entries:
    // 1. Person entity where results contain a single person
    // 2. Search Results - not a single unique search - could be:
    //      > no results
    //      > multiple results
    //      > Multiple People
    bool IsComplete { get; }

    IEntitySearchResults? Results { get; }
    
    public IIssue? SearchIssue { get; }
}

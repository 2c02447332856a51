/*
 * Holds the responses received from one search source, along with a running alert summary over
 * them. It borrows the owning search's lock, so its getters are serialized with the search's own
 * updates. Changes happen inside update contexts: adding a response extends the summary and queues
 * ResponsesUpdated and StateUpdated through the context, while marking responses as read runs
 * through Search.Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public class SearchDatabase : ISearchDatabaseInternal
{
    private SearchAlertSummaryCollection _alertSummary;
    private readonly List<ISearchResponseInternal> _responses;
    private readonly object _lock;

    public event EventHandler StateUpdated;
    public event EventHandler ResponsesUpdated;

    public SearchDatabase(ISearchInternal search,
        string source,
        string label,
        SearchDatabaseCategory databaseCategory)
    {
        Search = search;
        Source = source;
        // A blank or whitespace-only label falls back to the source name.
        Label = !string.IsNullOrWhiteSpace(label) ? label : source;
        DatabaseCategory = databaseCategory;
        _alertSummary = new SearchAlertSummaryCollection();
        _responses = new List<ISearchResponseInternal>();
        _lock = search.Lock;
    }

    public ISearchInternal Search { get; }
    public string Source { get; }
    public string Label { get; }
    public SearchDatabaseCategory DatabaseCategory { get; private set; }
    public ISearchAlertSummary AlertSummary
    {
        get
        {
            lock (_lock)
            {
                return _alertSummary;
            }
        }
    }

    public IReadOnlyCollection<ISearchResponse> Responses
    {
        get
        {
            lock (_lock)
            {
                // This returns a snapshot copy, so callers can enumerate it while responses are
                // being added.
                return _responses.ToList();
            }
        }
    }

    public IReadOnlyCollection<ISearchResponseInternal> ResponsesInternal
    {
        get
        {
            lock (_lock)
            {
                return _responses.ToList();
            }
        }
    }

    public bool HasResponses
    {
        get
        {
            lock (_lock)
            {
                return _responses.Any();
            }
        }
    }

    /// <summary>
    /// This takes no lock itself and relies on the caller's update context, the same path
    /// MarkAllResponsesAsRead reaches through Search.Update. Events are handed to the context
    /// instead of being raised here, so they are fired after the update.
    /// </summary>
    public void AddResponse(ISearchResponseInternal response, ISearchUpdateContext context)
    {
        _responses.Add(response);
        // The summary is replaced by a new collection, so a reference already returned by
        // AlertSummary keeps its old totals.
        _alertSummary = _alertSummary.WithAdditionalSummary(response.AlertSummary);
        context.FireEventPostUpdate(ResponsesUpdated, this);
        context.FireEventPostUpdate(StateUpdated, this);
    }

    public void MarkAllResponsesAsRead()
    {
        Search.Update(MarkAllResponsesAsReadUnsafe);
    }

    private void MarkAllResponsesAsReadUnsafe(ISearchUpdateContext context)
    {
        _responses.ForEach(x => x.MarkAsRead());
        context.FireEventPostUpdate(ResponsesUpdated, this);
    }

    /// <summary>
    /// Databases compare equal by Label alone, and GetHashCode hashes that same Label, so the two
    /// stay consistent.
    /// </summary>
    public bool Equals(SearchDatabase other)
    {
        return Label == other.Label;
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((SearchDatabase)obj);
    }

    public override int GetHashCode()
    {
        return Label?.GetHashCode() ?? 0;
    }
}

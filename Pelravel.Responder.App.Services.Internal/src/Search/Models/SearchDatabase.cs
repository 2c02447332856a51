/*
 * Holds the responses one data source returned for a search, together with their combined alert
 * summary. It shares the owning search's lock, so reads here are ordered with changes made through
 * Search.Update. Changes are made through an ISearchUpdateContext, and the change events are
 * handed to that context to fire instead of being raised directly.
 */
using System.Linq;
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public class SearchDatabase : ISearchDatabaseInternal
{
    public event EventHandler? StateUpdated;
    public event EventHandler? ResponsesUpdated;

    /// <summary>
    /// Replaced with a new immutable collection on every added response, never changed in place.
    /// </summary>
    private SearchAlertSummaryCollection _alertSummary;
    private readonly List<ISearchResponseInternal> _responses;
    private readonly object _lock;

    public SearchDatabase(ISearchInternal search, string source, string label, SearchDatabaseCategory databaseCategory)
    {
        Search = search;
        Source = source;
        // A blank or whitespace label falls back to the source name, so Label is what equality and
        // hashing use.
        Label = !string.IsNullOrWhiteSpace(label) ? label : source;
        DatabaseCategory = databaseCategory;
        _alertSummary = new SearchAlertSummaryCollection();
        _responses = [];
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
                // Returns a copy taken under the lock, so callers can enumerate it while new
                // responses arrive.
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
            lock (_lock) { return _responses.Any(); }
        }
    }

    /// <summary>
    /// Takes no lock itself and relies on the caller's update context, in the same way as
    /// MarkAllResponsesAsReadUnsafe, which runs through Search.Update. Both events are raised
    /// because the response list and the alert summary both change.
    /// </summary>
    public void AddResponse(ISearchResponseInternal response, ISearchUpdateContext context)
    {
        _responses.Add(response);
        _alertSummary = _alertSummary.WithAdditionalSummary(response.AlertSummary);
        context.FireEventPostUpdate(ResponsesUpdated, this);
        context.FireEventPostUpdate(StateUpdated, this);
    }

    public void MarkAllResponsesAsRead()
    {
        Search.Update(MarkAllResponsesAsReadUnsafe);
    }

    /// <summary>
    /// Raises only ResponsesUpdated, because marking responses as read leaves the alert summary
    /// unchanged.
    /// </summary>
    private void MarkAllResponsesAsReadUnsafe(ISearchUpdateContext context)
    {
        _responses.ForEach(x => x.MarkAsRead());
        context.FireEventPostUpdate(ResponsesUpdated, this);
    }

    /// <summary>
    /// Two databases with the same label are equal even when their sources or categories differ.
    /// </summary>
    public bool Equals(SearchDatabase other)
    {
        return Label == other.Label;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        if (obj.GetType() != this.GetType())
        {
            return false;
        }

        return Equals((SearchDatabase)obj);
    }

    public override int GetHashCode() => Label?.GetHashCode() ?? 0;
}

/*
 * Holds one submitted search and the responses it gathers, grouping responses into databases keyed
 * by category and data source. Every change goes through Update, which takes Lock, lets the change
 * queue events on a fresh update context, and then runs the queued actions after the lock is
 * released. A query arrives either at construction or through NotifySubmitSuccess.
 * InitialiseResponse then copies its times, starts up to three timers, and sets the state to
 * InProgress or Complete. Timer callbacks and incoming responses later move the state and raise
 * expiry, state and response events.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Internal.Search.Extensions;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public class Search : ISearchInternal
{
    private readonly Lazy<ISearchInputForm> _searchInputForm;
    private readonly ISearchContextInternal _searchContext;
    /// <summary>
    /// Keyed by category plus data source; entries are only ever added here, so a database stays
    /// for the life of the search.
    /// </summary>
    private readonly Dictionary<DatabaseKey, ISearchDatabaseInternal> _databaseLookup = [];
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Each timer is null when no time remained at creation or once it has fired or been disposed.
    /// </summary>
    private ITimer? _inProgressTimer;
    private ITimer? _expiryTimer;
    private ITimer? _resultsExpiryTimer;
    private SearchAlertSummaryCollection _alertSummary;
    private SearchState _state;
    private string _id;
    private IncidentAssociation _incidentAssociation;
    private QueryV2 _query;
    private Submitter? _submitter;
    private DateTimeOffset _activeExpires;
    private DateTimeOffset _responsesExpire;
    private DateTimeOffset _expires;
    private DateTimeOffset _timeInitiated;
    /// <summary>
    /// Set by NotifyPendingResponse and cleared by NotifyPendingResponsesDownloaded; either raises
    /// StateUpdated only on an actual flip.
    /// </summary>
    private bool _isAwaitingResponseReDownload;
    /// <summary>
    /// Sticky: any new response sets it, and only MarkNewResponsesAsRead clears it.
    /// </summary>
    private bool _hasNewResults;
    private HashSet<SearchDatabaseCategory> _databaseCategoriesSearched;
    private string? _errorMessage;

    public event EventHandler? ResponseReceived;
    public event EventHandler? StateUpdated;
    public event EventHandler? DatabasesUpdated;
    public event EventHandler<SearchExpiryType>? ExpiryTimeExceeded;
    public event EventHandler? IncidentAssociationChanged;
    #region Initialisation Methods

    /// <summary>
    /// Chains to the other constructor first, so Lock, the context and the time provider exist
    /// before InitialiseResponse starts timers and takes the lock.
    /// </summary>
    public Search(
        QueryV2 query,
        SearchType searchType,
        Lazy<ISearchInputForm> searchInputForm,
        string formName,
        ISearchContextInternal searchContext) : this(
            searchType,
            searchInputForm,
            formName,
            searchContext)
    {
        InitialiseResponse(query);
    }

    /// <summary>
    /// Leaves the query, id and times at their defaults until NotifySubmitSuccess supplies a query.
    /// </summary>
    public Search(
        SearchType searchType,
        Lazy<ISearchInputForm> searchInputForm,
        string formName,
        ISearchContextInternal searchContext)
    {
        Lock = new object();
        SearchType = searchType;
        SearchInputFormName = formName;
        _searchInputForm = searchInputForm;
        _searchContext = searchContext;
        _timeProvider = _searchContext.TimeProvider;
        _alertSummary = new(null);
        _databaseCategoriesSearched = new();
    }

    private void InitialiseResponse(
        QueryV2 query)
    {
        _query = query;
        _id = query.Id;
        _submitter = query.Content?.Header?.Submitter;
        // A missing time falls back to the current time, so CreateTimer sees no positive time left
        // and makes no timer. A query without ActiveExpires therefore starts as Complete, and one
        // without ResponsesExpire rejects every response.
        _timeInitiated = query.Timestamp ?? _timeProvider.GetLocalNow();
        _expires = query.Expires ?? _timeProvider.GetLocalNow();
        _activeExpires = query.ActiveExpires ?? _timeProvider.GetLocalNow();
        _responsesExpire = query.ResponsesExpire ?? _timeProvider.GetLocalNow();
        // These calls run while Lock is held when they come from NotifySubmitSuccess; reading
        // ActiveExpires still works because C# locks are re-entrant on the same thread.
        DestroyInProgressTimerUnsafe();
        DestroyExpiryTimerUnsafe();
        DestroyResultsTimerUnsafe();
        _inProgressTimer = CreateTimer(
            _timeProvider,
            ActiveExpires,
            OnInProgressComplete);
        _expiryTimer = CreateTimer(
            _timeProvider,
            Expires,
            OnQueryExpired);
        _resultsExpiryTimer = CreateTimer(
            _timeProvider,
            ResponsesExpire,
            OnResponsesExpired);
        // Replaces the previous set with the distinct categories of the query's destinations;
        // HasSearchedDatabaseCategory reads it.
        _databaseCategoriesSearched = query
            .Content
            .Header
            .Destinations
            .Select(x => x.ToDatabaseCategory())
            .Distinct()
            .ToHashSet();
        // A key is built only when the header carries a CAD incident, and a null key still yields
        // an association. This nested Update raises IncidentAssociationChanged as soon as it
        // returns, which inside NotifySubmitSuccess is while the outer lock is still held.
        UpdateIncidentAssociation(
            query
                .Content
                ?.Header
                ?.CadIncident is { } incident
                    ? new CadIncidentKey(
                        incident.IncidentId,
                        incident.DispatchId)
                    : null);
        // InProgress only when the active-period timer was actually created, meaning ActiveExpires
        // was still in the future.
        UpdateSearchState(
            _inProgressTimer is not null
            ? SearchState.InProgress
            : SearchState.Complete);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Guards every field. Holders may call the public getters inside it, since the lock is
    /// re-entrant.
    /// </summary>
    public object Lock { get; }
    public SearchType SearchType { get; }
    public string SearchInputFormName { get; }
    public ISearchInputForm SearchInputForm => _searchInputForm.Value;
    /// <summary>
    /// Reading this forces the lazy input form to be created.
    /// </summary>
    public string? TimelineTitle => SearchInputForm?.TimelineTitle;

    public string Id
    {
        get
        {
            lock (Lock)
            {
                return _id;
            }
        }
    }

    public ICadIncidentKey? IncidentKey
    {
        get
        {
            lock (Lock)
            {
                return _incidentAssociation.IncidentKey;
            }
        }
    }

    public IncidentAssociation IncidentAssociation
    {
        get
        {
            lock (Lock)
            {
                return _incidentAssociation;
            }
        }
    }

    public SearchState SearchState
    {
        get
        {
            lock (Lock)
            {
                return _state;
            }
        }
    }

    public QueryV2 Query
    {
        get
        {
            lock (Lock)
            {
                return _query;
            }
        }
    }

    public bool IsSubmittedByCurrentUser
    {
        get
        {
            lock (Lock)
            {
                return _submitter?.UserGuid == _searchContext.IdentitySource.User.Id;
            }
        }
    }

    public string? SubmitterName
    {
        get
        {
            lock (Lock)
            {
                return _submitter?.PelravelUserFullName;
            }
        }
    }

    public DateTimeOffset TimeInitiated
    {
        get
        {
            lock (Lock)
            {
                return _timeInitiated;
            }
        }
    }

    public DateTimeOffset Expires
    {
        get
        {
            lock (Lock)
            {
                return _expires;
            }
        }
    }

    public DateTimeOffset ResponsesExpire
    {
        get
        {
            lock (Lock)
            {
                return _responsesExpire;
            }
        }
    }

    /// <summary>
    /// Compares against the current time on each read, so it turns true without any event once
    /// ResponsesExpire passes.
    /// </summary>
    public bool AreResponsesExpired => ResponsesExpire <= _timeProvider.GetLocalNow();

    public DateTimeOffset ActiveExpires
    {
        get
        {
            lock (Lock)
            {
                return _activeExpires;
            }
        }
    }

    public IReadOnlyCollection<ISearchDatabase> Databases
    {
        get
        {
            lock (Lock)
            {
                // Returns a copied list, so callers can enumerate it without holding the lock
                // while responses add databases.
                return _databaseLookup.Values.ToList();
            }
        }
    }

    public IReadOnlyCollection<ISearchDatabaseInternal> DatabasesInternal
    {
        get
        {
            lock (Lock)
            {
                return _databaseLookup.Values.ToList();
            }
        }
    }

    public ISearchAlertSummary AlertSummary
    {
        get
        {
            lock (Lock)
            {
                return _alertSummary;
            }
        }
    }

    public bool HasNewResponses
    {
        get
        {
            lock (Lock)
            {
                return _hasNewResults;
            }
        }
    }

    public bool IsAwaitingResponseReDownload
    {
        get
        {
            lock (Lock)
            {
                return _isAwaitingResponseReDownload;
            }
        }
    }

    public bool HasSearchedDatabaseCategory(SearchDatabaseCategory category)
    {
        lock (Lock)
        {
            return _databaseCategoriesSearched
                .Contains(category);
        }
    }

    public string? ErrorMessage
    {
        get
        {
            lock (Lock)
            {
                return _errorMessage;
            }
        }
    }

    #endregion

    #region Public Methods

    public void MarkNewResponsesAsRead()
    {
        UpdateState(_ =>
        {
            // Reports a change only when the flag was set, so repeated calls raise StateUpdated at
            // most once.
            if (!_hasNewResults.Equals(false))
            {
                _hasNewResults = false;
                return true;
            }

            return false;
        });
    }

    public Task SubmitAsync()
    {
        return _searchContext.SubmitSearchService.Value.SubmitSearchAsync(this);
    }

    public bool ContainsText(string textFilter)
    {
        lock (Lock)
        {
            // Reading TimelineTitle here also creates the lazy input form if it does not exist
            // yet.
            return FilterUtil.ContainsAnyFilterText(
                textFilter,
                SearchInputFormName,
                TimelineTitle,
                _submitter?.PelravelUserFullName);
        }
    }
    #endregion

    #region Internal Methods
    /// <summary>
    /// Clears the error and sets InProgress before re-initialising; InitialiseResponse may then
    /// move the state to Complete. Existing databases are kept. DatabasesUpdated and StateUpdated
    /// are raised after the lock is released, whether or not anything changed.
    /// </summary>
    public void NotifySubmitSuccess(QueryV2 query)
    {
        Update(c =>
        {
            _errorMessage = null;
            UpdateSearchStateUnsafe(SearchState.InProgress);
            InitialiseResponse(query);
            c.FireEventPostUpdate(DatabasesUpdated, this);
            c.FireEventPostUpdate(StateUpdated, this);
        });
    }

    /// <summary>
    /// Only the message and state change; the query, timers and databases stay as they were.
    /// </summary>
    public void NotifySubmitFailure(string? message = null)
    {
        Update(c =>
        {
            _errorMessage = message;
            UpdateSearchStateUnsafe(SearchState.FailedToSubmit);
            c.FireEventPostUpdate(StateUpdated, this);
        });
    }

    public void NotifyPendingResponse()
    {
        UpdateState(_ =>
        {
            if (!_isAwaitingResponseReDownload)
            {
                _isAwaitingResponseReDownload = true;
                return true;
            }

            return false;
        });
    }

    public void NotifyPendingResponsesDownloaded()
    {
        UpdateState(_ =>
        {
            if (_isAwaitingResponseReDownload)
            {
                _isAwaitingResponseReDownload = false;
                return true;
            }

            return false;
        });
    }

    public void AddSearchResponse(ISearchResponseInternal response)
    {
        UpdateState(c =>
        {
            // Responses arriving after ResponsesExpire are dropped silently, with no event.
            if (AreResponsesExpired)
            {
                return false;
            }

            var dataSource = response.DataSource ?? "";
            // A whitespace-only source on a History response with Other category is filed under
            // an empty source. Otherwise the source is used as given. For example, a DataSource of
            // " " files under (Other, "") for History but under (Other, " ") for any other type.
            if (string.IsNullOrWhiteSpace(dataSource) &&
                response is
                {
                    ResponseType: SearchResponseType.History,
                    DatabaseCategory: SearchDatabaseCategory.Other
                })
            {
                GetOrCreateDatabase(response.DatabaseCategory, string.Empty, c)
                    .AddResponse(response, c);
            }
            else
            {
                GetOrCreateDatabase(response.DatabaseCategory, dataSource, c)
                    .AddResponse(response, c);
            }

            // Folds this response's summary into the running total; the total is replaced, not
            // mutated.
            _alertSummary = _alertSummary.WithAdditionalSummary(response.AlertSummary);
            _hasNewResults = _hasNewResults || response.IsNew;

            // An RMS-only query completes on its first accepted response and cancels the
            // active-period timer.
            CompleteSearchIfRmsOnlyUnsafe();
            c.FireEventPostUpdate(ResponseReceived, this);
            return true;
        });
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Must run inside Lock; reading SearchState and Query through their locking getters works
    /// because the lock is re-entrant.
    /// </summary>
    private void CompleteSearchIfRmsOnlyUnsafe()
    {
        if (SearchState != SearchState.Complete &&
            Query?.IsRmsOnly() == true)
        {
            DestroyInProgressTimerUnsafe();
            UpdateSearchStateUnsafe(SearchState.Complete);
        }
    }

    private ISearchDatabaseInternal GetOrCreateDatabase(
        SearchDatabaseCategory category,
        string dataSource,
        ISearchUpdateContext context)
    {
        // DatabaseKey is a record, so equal category and source find the same entry.
        // DatabasesUpdated is queued only when a new database is created.
        var key = new DatabaseKey(category, dataSource);
        if (!_databaseLookup.TryGetValue(key, out var database))
        {
            database = _searchContext.SearchDatabaseFactory.CreateDatabase(
                this,
                key.Category,
                key.DataSource);
            _databaseLookup[key] = database;
            context.FireEventPostUpdate(DatabasesUpdated, this);
        }
        return database;
    }

    private static ITimer? CreateTimer(
        ITimeProvider timeProvider,
        DateTimeOffset expiry,
        TimerCallback callback)
    {
        // Remaining time is measured once at creation, so the due time does not follow later
        // changes to the expiry fields.
        var remaining = expiry - timeProvider.GetLocalNow();
        // Create timer if time remains
        if (remaining.IsPositive())
        {
            return timeProvider
                .CreateForegroundTimer(
                    callback,
                    remaining,
                    TimerPriority.High);
        }
        return default;
    }

    /// <summary>
    /// Disposes only the results timer and raises ExpiryTimeExceeded with SearchResponses; the
    /// search state is left unchanged.
    /// </summary>
    private void OnResponsesExpired(object? state)
    {
        UpdateExpiry(DestroyResultsTimerUnsafe, SearchExpiryType.SearchResponses);
    }

    /// <summary>
    /// Disposes only the query expiry timer and raises ExpiryTimeExceeded with Search; the state is
    /// untouched.
    /// </summary>
    private void OnQueryExpired(object? state)
    {
        UpdateExpiry(DestroyExpiryTimerUnsafe, SearchExpiryType.Search);
    }

    /// <summary>
    /// Raises StateUpdated only if the state was not already Complete, for example after an
    /// RMS-only completion.
    /// </summary>
    private void OnInProgressComplete(object? state)
    {
        UpdateState(_ =>
        {
            DestroyInProgressTimerUnsafe();
            return UpdateSearchStateUnsafe(SearchState.Complete);
        });
    }

    private void UpdateExpiry(
        Action update,
        SearchExpiryType type)
    {
        Update(c =>
        {
            update();
            c.FireEventPostUpdate(ExpiryTimeExceeded, this, type);
        });
    }

    private void UpdateSearchState(SearchState state)
    {
        UpdateState(_ =>
        {
            return UpdateSearchStateUnsafe(state);
        });
    }

    /// <summary>
    /// Caller must hold Lock. The return value tells UpdateState whether to raise StateUpdated.
    /// </summary>
    private bool UpdateSearchStateUnsafe(SearchState state)
    {
        if (!Equals(_state, state))
        {
            _state = state;
            return true;
        }
        return false;
    }

    private void UpdateIncidentAssociation(ICadIncidentKey? incidentKey)
    {
        Update(c =>
        {
            UpdateIncidentAssociationUnsafe(incidentKey, c);
        });
    }

    /// <summary>
    /// Caller must hold Lock; the change event is queued only when the new association does not
    /// equal the current one.
    /// </summary>
    private void UpdateIncidentAssociationUnsafe(
        ICadIncidentKey? incidentKey,
        ISearchUpdateContext context)
    {
        var association = new IncidentAssociation(incidentKey);
        if (!Equals(_incidentAssociation, association))
        {
            _incidentAssociation = association;
            context.FireEventPostUpdate(IncidentAssociationChanged, this);
        }
    }

    /// <summary>
    /// The delegate reports whether anything changed, and StateUpdated is queued only on true.
    /// </summary>
    private void UpdateState(Func<ISearchUpdateContext, bool> update)
    {
        Update(c =>
        {
            if (update(c))
            {
                c.FireEventPostUpdate(StateUpdated, this);
            }
        });
    }

    /// <summary>
    /// Each call gets its own context, so a nested Update runs its queued actions when it returns,
    /// not when the outer call does.
    /// </summary>
    public void Update(
        Action<ISearchUpdateContext> update)
    {
        var context = new SearchUpdateContext();
        lock (Lock)
        {
            update(context);
        }
        context.RunPostUpdateActions();
    }

    private void DestroyInProgressTimerUnsafe()
    {
        if (_inProgressTimer != null)
        {
            _inProgressTimer.Dispose();
            _inProgressTimer = null;
        }
    }

    private void DestroyExpiryTimerUnsafe()
    {
        if (_expiryTimer != null)
        {
            _expiryTimer.Dispose();
            _expiryTimer = null;
        }
    }

    private void DestroyResultsTimerUnsafe()
    {
        if (_resultsExpiryTimer != null)
        {
            _resultsExpiryTimer.Dispose();
            _resultsExpiryTimer = null;
        }
    }

    /// <summary>
    /// Stops only the timers: no more expiry or completion events follow, but the state, databases
    /// and event handlers remain.
    /// </summary>
    public void Dispose()
    {
        lock (Lock)
        {
            DestroyInProgressTimerUnsafe();
            DestroyExpiryTimerUnsafe();
            DestroyResultsTimerUnsafe();
        }
    }

    #endregion

    /// <summary>
    /// Record equality lets the dictionary match keys by value, not by instance.
    /// </summary>
    private record DatabaseKey(SearchDatabaseCategory Category, string DataSource);
}

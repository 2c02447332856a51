/*
 * Tracks one search query through its life: state, expiry times, the databases that answered and
 * the alert summary built from their responses. A query, given to the constructor or to
 * NotifySubmitSuccess, sets the expiry times and starts up to three timers, whose callbacks move
 * the search to Complete or raise ExpiryTimeExceeded. Each change goes through Update, which runs
 * it while holding Lock and queues events on an update context. The queued events fire only after
 * Lock is released. Incoming responses are grouped into databases keyed by category and data
 * source, and each new database is created through the factory.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Search.Services.Internal.Extensions;
using Pelravel.Responder.Search.Services.Internal.Factories;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public class Search :
    ISearchInternal
{
    private readonly Lazy<ISearchInputForm> _searchInputForm;
    /// <summary>
    /// One database per category and data source pair, filled lazily by GetOrCreateDatabase as
    /// responses arrive.
    /// </summary>
    private readonly Dictionary<DatabaseKey, ISearchDatabaseInternal> _databaseLookup = [];
    private readonly ITimeProvider _timeProvider;
    private readonly ISearchDatabaseFactory _searchDatabaseFactory;
    private readonly ISubmitSearchService _submitSearchService;
    /// <summary>
    /// Each timer is null when its deadline had already passed at initialisation or after it has
    /// been destroyed.
    /// </summary>
    private ITimer? _inProgressTimer;
    private ITimer? _expiryTimer;
    private ITimer? _resultsExpiryTimer;

    /// <summary>
    /// Starts empty and is replaced, not mutated, as each accepted response adds its own summary.
    /// </summary>
    private SearchAlertSummaryCollection _alertSummary;

    private SearchState _state;
    private string _id;
    private QueryV2? _query;

    private DateTimeOffset _activeExpires;
    private DateTimeOffset _responsesExpire;
    private DateTimeOffset _expires;
    private DateTimeOffset _timeInitiated;

    private bool _isAwaitingResponseReDownload;
    /// <summary>
    /// Sticky flag: set by any accepted response marked new and cleared only by
    /// MarkNewResponsesAsRead.
    /// </summary>
    private bool _hasNewResults;

    /// <summary>
    /// Categories derived from the query's destinations, so HasSearchedDatabaseCategory reflects
    /// what was asked for, not what answered.
    /// </summary>
    private HashSet<SearchDatabaseCategory> _databaseCategoriesSearched = [];
    private string? _errorMessage;

    public event EventHandler<SearchExpiryType>? ExpiryTimeExceeded;

    /// <inheritdoc />
    public event EventHandler? ResponseReceived;

    /// <inheritdoc />
    public event EventHandler? StateUpdated;

    /// <inheritdoc />
    public event EventHandler? DatabasesUpdated;

    /// <summary>
    /// Runs the other constructor first, so the lock and dependencies exist before
    /// InitialiseResponse starts timers and sets state.
    /// </summary>
    public Search(
        QueryV2 query,
        SearchType searchType,
        Lazy<ISearchInputForm> searchInputForm,
        string formName,
        ITimeProvider timeProvider,
        ISearchDatabaseFactory searchDatabaseFactory,
        ISubmitSearchService searchContext)
        : this(searchType, searchInputForm, formName, timeProvider, searchDatabaseFactory, searchContext)
    {
        InitialiseResponse(query);
    }

    public Search(
        SearchType searchType,
        Lazy<ISearchInputForm> searchInputForm,
        string formName,
        ITimeProvider timeProvider,
        ISearchDatabaseFactory searchDatabaseFactory,
        ISubmitSearchService submitSearchService)
    {
        Lock = new object();
        SearchType = searchType;
        SearchInputFormName = formName;
        _searchInputForm = searchInputForm;
        _timeProvider = timeProvider;
        _searchDatabaseFactory = searchDatabaseFactory;
        _submitSearchService = submitSearchService;
        // Constructed with null, so the summary is empty until the first response arrives.
        _alertSummary = new SearchAlertSummaryCollection(null);
    }

    private void InitialiseResponse(QueryV2 query)
    {
        _query = query;
        _id = query.Id;
        // A missing timestamp or expiry falls back to the current time; for an expiry this leaves
        // zero or less time remaining, so no timer is created for it.
        _timeInitiated = query.Timestamp ?? _timeProvider.GetLocalNow();
        _expires = query.Expires ?? _timeProvider.GetLocalNow();
        _activeExpires = query.ActiveExpires ?? _timeProvider.GetLocalNow();
        _responsesExpire = query.ResponsesExpire ?? _timeProvider.GetLocalNow();
        // Old timers are disposed first, so resubmitting never leaves an earlier deadline able to
        // fire against the new query.
        DestroyInProgressTimerUnsafe();
        DestroyExpiryTimerUnsafe();
        DestroyResultsTimerUnsafe();
        // Example: ActiveExpires 10:05 with now 10:00 gives a five-minute timer; ActiveExpires
        // 09:55 gives null.
        _inProgressTimer = CreateTimer(_timeProvider, ActiveExpires, OnInProgressComplete);
        _expiryTimer = CreateTimer(_timeProvider, Expires, OnQueryExpired);
        _resultsExpiryTimer = CreateTimer(_timeProvider, ResponsesExpire, OnResponsesExpired);
        // Several destinations mapping to one category collapse into a single set entry.
        _databaseCategoriesSearched = query.Content.Header.Destinations.Select(x => x.ToDatabaseCategory()).Distinct().ToHashSet();
        // Takes Lock again; C# locks are re-entrant, so this also works when called inside
        // NotifySubmitSuccess's Update.
        UpdateSearchState(_inProgressTimer != null ? SearchState.InProgress : SearchState.Complete);
    }

    /// <summary>
    /// Guards every mutable field; getters below take it so a reader sees a value written by a
    /// finished update.
    /// </summary>
    public object Lock { get; }
    
    public SearchType SearchType { get; }
    public string SearchInputFormName { get; }
    public ISearchInputForm SearchInputForm => _searchInputForm.Value;

    /// <summary>
    /// Reading this forces the lazy form to load; the cast throws if the form is not an
    /// IEditableForm, and the null-conditional only covers a null form.
    /// </summary>
    public string? TimelineTitle => ((IEditableForm)SearchInputForm)?.TimelineTitle;

    /// <inheritdoc />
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

    /// <inheritdoc />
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

    /// <inheritdoc />
    public QueryV2? Query
    {
        get
        {
            lock (Lock)
            {
                return _query;
            }
        }
    }

    /// <inheritdoc />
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

    /// <inheritdoc />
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

    /// <inheritdoc />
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

    /// <inheritdoc />
    public bool AreResponsesExpired => ResponsesExpire <= _timeProvider.GetLocalNow();
    
    /// <inheritdoc />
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

    /// <inheritdoc />
    public IReadOnlyCollection<ISearchDatabase> Databases
    {
        get
        {
            lock (Lock)
            {
                // Returns a copied list so callers can enumerate it after the lock is released
                // while new databases are added.
                return _databaseLookup.Values.ToList();
            }
        }
    }

    /// <inheritdoc />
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

    /// <inheritdoc />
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

    /// <inheritdoc />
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

    /// <inheritdoc />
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

    /// <inheritdoc />
    public bool HasSearchedDatabaseCategory(SearchDatabaseCategory category)
    {
        lock (Lock)
        {
            return _databaseCategoriesSearched.Contains(category);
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

    /// <inheritdoc />
    public void MarkNewResponsesAsRead()
    {
        // StateUpdated fires only when the flag actually went from true to false.
        UpdateState(_ =>
        {
            if (_hasNewResults != false)
            {
                _hasNewResults = false;
                return true;
            }
            return false;
        });
    }

    public Task SubmitAsync()
    {
        // Hands this search to the submit service and returns its task unchanged.
        return _submitSearchService.SubmitSearchAsync(this);
    }

    public void NotifySubmitSuccess(QueryV2 query)
    {
        // Sets InProgress before reinitialising; InitialiseResponse may then switch straight to
        // Complete if the new query's active period has already ended.
        Update(c =>
        {
            _errorMessage = null;
            UpdateSearchStateUnsafe(SearchState.InProgress);
            InitialiseResponse(query);
            // Queued, not raised here, so handlers run after Lock is released and can read this
            // search freely.
            c.FireEventPostUpdate(DatabasesUpdated, this);
            c.FireEventPostUpdate(StateUpdated, this);
        });
    }

    public void NotifySubmitFailure(string? message = null)
    {
        Update(c =>
        {
            // The previous query's timers and state fields are left in place; only the message and
            // state change.
            _errorMessage = message;
            UpdateSearchStateUnsafe(SearchState.SubmitFailure);
            c.FireEventPostUpdate(StateUpdated, this);
        });
    }

    /// <inheritdoc />
    public void NotifyPendingResponse()
    {
        UpdateState(_ =>
        {
            // Only a change of the flag raises StateUpdated, so repeated calls are quiet.
            if (!_isAwaitingResponseReDownload)
            {
                _isAwaitingResponseReDownload = true;
                return true;
            }
            return false;
        });
    }

    /// <inheritdoc />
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
            // Once responses have expired, a late response is dropped: nothing is stored and no
            // event is raised.
            if (AreResponsesExpired)
            {
                return false;
            }
            var dataSource = response.DataSource ?? "";
            // An RMS response with Unknown category and a blank or whitespace source is filed
            // under the empty string, so "  " and "" share one database; any other response keeps
            // its source as given.
            if (string.IsNullOrWhiteSpace(dataSource) && response is { ResponseType: SearchResponseType.RMSResponse, DatabaseCategory: SearchDatabaseCategory.Unknown })
            {
                GetOrCreateDatabase(response.DatabaseCategory, string.Empty, c).AddResponse(response, c);
            }
            else
            {
                GetOrCreateDatabase(response.DatabaseCategory, dataSource, c).AddResponse(response, c);
            }
            _alertSummary = _alertSummary.WithAdditionalSummary(response.AlertSummary);
            // OR-ing keeps the flag set even when later responses are not new.
            _hasNewResults = _hasNewResults || response.IsNew;
            // For an RMS-only query the first accepted response ends the search, without waiting
            // for the in-progress timer.
            CompleteSearchIfRmsOnlyUnsafe();
            // Returning true also queues StateUpdated, so each accepted response raises both
            // events.
            c.FireEventPostUpdate(ResponseReceived, this);
            return true;
        });
    }

    /// <remarks>
    /// Must be used with <see cref="Lock"/> to avoid a race condition.
    /// </remarks>
    private void CompleteSearchIfRmsOnlyUnsafe()
    {
        // Reads SearchState through its getter, which re-enters Lock; the check avoids disposing
        // and updating when already complete.
        if (SearchState != SearchState.Complete && _query?.IsRmsOnly() == true)
        {
            DestroyInProgressTimerUnsafe();
            UpdateSearchStateUnsafe(SearchState.Complete);
        }
    }

    /// <remarks>
    /// Must be used with <see cref="Lock"/> to avoid a race condition.
    /// </remarks>
    private ISearchDatabaseInternal GetOrCreateDatabase(SearchDatabaseCategory category, string dataSource, ISearchUpdateContext context)
    {
        // DatabaseKey is a record, so two keys with equal category and source find the same entry.
        var key = new DatabaseKey(category, dataSource);
        if (_databaseLookup.TryGetValue(key, out var database))
        {
            return database;
        }
        
        database = _searchDatabaseFactory.CreateDatabase(this, key.Category, key.DataSource);
        _databaseLookup[key] = database;
        // DatabasesUpdated is queued only when a database is created, not when an existing one is
        // reused.
        context.FireEventPostUpdate(DatabasesUpdated, this);
        return database;
    }

    private static ITimer? CreateTimer(ITimeProvider timeProvider, DateTimeOffset expiry, TimerCallback callback)
    {
        // The span is measured at call time; a zero or negative span yields no timer and the
        // caller treats that deadline as passed.
        var remaining = expiry - timeProvider.GetLocalNow();
        if (remaining.IsPositive())
        {
            return timeProvider.CreateForegroundTimer(callback, remaining);
        }
        return null;
    }

    private void OnResponsesExpired(object? state)
    {
        UpdateExpiry(DestroyResultsTimerUnsafe, SearchExpiryType.ResponsesExpired);
    }

    private void OnQueryExpired(object? state)
    {
        UpdateExpiry(DestroyExpiryTimerUnsafe, SearchExpiryType.SearchExpired);
    }
    
    /// <summary>
    /// Runs on the timer's callback; going through UpdateState makes it wait for Lock and raise
    /// StateUpdated only if the state changed.
    /// </summary>
    private void OnInProgressComplete(object? state)
    {
        UpdateState(_ =>
        {
            DestroyInProgressTimerUnsafe();
            return UpdateSearchStateUnsafe(SearchState.Complete);
        });
    }

    private void UpdateExpiry(Action update, SearchExpiryType type)
    {
        Update(c =>
        {
            // Disposes the timer that fired; ExpiryTimeExceeded is raised on every call, with no
            // check for an earlier one.
            update();
            c.FireEventPostUpdate(ExpiryTimeExceeded, this, type);
        });
    }

    private void UpdateSearchState(SearchState state)
    {
        UpdateState(_ => UpdateSearchStateUnsafe(state));
    }

    /// <remarks>
    /// Must be used with <see cref="Lock"/> to avoid a race condition.
    /// </remarks>
    private bool UpdateSearchStateUnsafe(SearchState state)
    {
        // Returns whether the state changed, which UpdateState uses to decide if StateUpdated is
        // raised.
        if (!Equals(_state, state))
        {
            _state = state;
            return true;
        }
        return false;
    }

    private void UpdateState(Func<ISearchUpdateContext, bool> update)
    {
        Update(c =>
        {
            if (update(c))
            {
                // Updates that report no change raise no StateUpdated, so listeners see only real
                // transitions.
                c.FireEventPostUpdate(StateUpdated, this);
            }
        });
    }

    public void Update(Action<ISearchUpdateContext> update)
    {
        var context = new SearchUpdateContext();
        lock (Lock)
        {
            // When Update is nested inside another Update, the inner context's actions run while
            // the outer call still holds Lock.
            update(context);
        }
        // Queued events run after the lock block, in the order the update queued them.
        context.RunPostUpdateActions();
    }

    /// <summary>
    /// Destroys the In-Progress Timer.
    /// </summary>
    /// <remarks>
    /// Must be used with <see cref="Lock"/> to avoid a race condition.
    /// </remarks>
    private void DestroyInProgressTimerUnsafe()
    {
        // Nulling the field makes later destroy calls and Dispose do nothing for this timer.
        _inProgressTimer?.Dispose();
        _inProgressTimer = null;
    }

    /// <summary>
    /// Destroys the Expiry Timer.
    /// </summary>
    /// <remarks>
    /// Must be used with <see cref="Lock"/> to avoid a race condition.
    /// </remarks>
    private void DestroyExpiryTimerUnsafe()
    {
        _expiryTimer?.Dispose();
        _expiryTimer = null;
    }
    
    /// <summary>
    /// Destroys the Results Expiry Timer.
    /// </summary>
    /// <remarks>
    /// Must be used with <see cref="Lock"/> to avoid a race condition.
    /// </remarks>
    private void DestroyResultsTimerUnsafe()
    {
        _resultsExpiryTimer?.Dispose();
        _resultsExpiryTimer = null;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // Takes Lock so a timer callback cannot be mid-update while the timers are torn down;
        // calling Dispose again is harmless.
        lock (Lock)
        {
            DestroyInProgressTimerUnsafe();
            DestroyExpiryTimerUnsafe();
            DestroyResultsTimerUnsafe();
        }
    }
    
    /// <summary>
    /// Value equality on both members is what lets it serve as the lookup key for databases.
    /// </summary>
    private record DatabaseKey(SearchDatabaseCategory Category, string DataSource);
}

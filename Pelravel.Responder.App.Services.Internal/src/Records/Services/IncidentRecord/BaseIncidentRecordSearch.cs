/*
 * Keeps one DynamicData cache of incident records and rewrites it on every search. The cache is
 * keyed by document id or case number and is seeded with device records when the object is built.
 * Prepare sets Loading and shows locally filtered results at once. Empty text instead shows all
 * device records and goes to Idle. ExecuteAsync then posts the query, keeps the server items for
 * later local filtering and sets Online. A failure shows filtered device records and sets Offline.
 * State and the additional-results flag are read and written under Lock. StateChanged is raised
 * only when the state value actually differs.
 */
using DynamicData;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Internal.Records.Util;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.IncidentRecord;

public abstract class BaseIncidentRecordSearch : BaseCancellableTask<string>
{
    #region Private Fields

    private readonly ILogger<BaseIncidentRecordSearch> _logger;
    private readonly IIncidentRecordsService _incidentRecordsService;
    /// <summary>
    /// One slot, handed to RunAsync in ExecuteAsync so server searches pass through it one at a
    /// time.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private readonly IFactory<IRecordsClient> _clientFactory;
    private readonly ICodeTableService _codeTableService;
    /// <summary>
    /// The cache subscribers see; its key selector is chosen in InitialiseCache. Because
    /// AddOrUpdate replaces by key, a device record and a server record with the same case number X
    /// end up as one entry, and the later one wins.
    /// </summary>
    private SourceCache<IIncidentRecord, string>? _formCache;
    private IObservableCache<IEditableIncidentRecord, string>? _deviceRecords;
    /// <summary>
    /// Null until the first server search succeeds; afterwards it holds the last server items so
    /// Prepare can show them, filtered locally, while a new request is pending.
    /// </summary>
    private ICollection<IIncidentRecord>? _serverRecords;

    private IncidentRecordSearchState _state;
    private bool _additionalResults;

    #endregion

    #region Events

    public event EventHandler? StateChanged;

    #endregion

    #region Public Properties

    /// <summary>
    /// Asks the factory for a client on every access rather than holding one.
    /// </summary>
    protected IRecordsClient Client => _clientFactory.Create();

    public IncidentRecordSearchState State
    {
        get
        {
            lock (Lock)
            {
                return _state;
            }
        }
    }

    public bool AdditionalResults
    {
        get
        {
            lock (Lock)
            {
                return _additionalResults;
            }
        }
    }

    #endregion

    protected BaseIncidentRecordSearch(
        ILogger<BaseIncidentRecordSearch> logger,
        IIncidentRecordsService incidentRecordsService,
        IFactory<IRecordsClient> clientFactory,
        ICodeTableService codeTableService,
        IUserSessionService sessionService): base(logger, sessionService)
    {
        _logger = logger;
        _incidentRecordsService = incidentRecordsService;
        _clientFactory = clientFactory;
        _codeTableService = codeTableService;

        InitialiseCache();
    }

    #region Initialisation

    /// <summary>
    /// Returns early once the cache exists, so only the first key choice takes effect; any key type
    /// other than DocumentId falls back to case numbers.
    /// </summary>
    protected void InitialiseCache()
    {
        if (_formCache is not null)
            return;

        switch (_incidentRecordsService.FormIncidentInfo.KeyType)
        {
            case IncidentKeyType.DocumentId:
                InitialiseCacheByDocumentId();
                break;
            case IncidentKeyType.CaseNumber:
                InitialiseCacheByCaseNumber();
                break;
            default:
                InitialiseCacheByCaseNumber();
                break;
        }
    }

    private void InitialiseCacheByDocumentId()
    {
        _formCache = new SourceCache<IIncidentRecord, string>(e => e.DocumentId);
        // Materialised as an observable cache so Items can be read synchronously. The added and
        // removed hooks attach and detach the ValueChanged handler for each device record.
        _deviceRecords = _incidentRecordsService
            .ConnectToIncidentRecords()
            .OnItemAdded(OnIrAdded)
            .OnItemRemoved(OnIrRemoved)
            .AsObservableCache();

        // Seeds the cache so device records are listed before any search runs.
        _formCache.AddOrUpdate(_deviceRecords.Items);
    }

    private void InitialiseCacheByCaseNumber()
    {
        _formCache = new SourceCache<IIncidentRecord, string>(e => e.CaseNumber);
        _deviceRecords = _incidentRecordsService
            .ConnectToIncidentRecordsWithCaseNumber()
            .OnItemAdded(OnIrAdded)
            .OnItemRemoved(OnIrRemoved)
            .AsObservableCache();

        _formCache.AddOrUpdate(_deviceRecords.Items);
    }

    #endregion 

    #region Incident record access

    /// <summary>
    /// Connects to the incident form records of the search
    /// </summary>
    /// <returns>Changes in the form record cache</returns>
    public IObservable<IChangeSet<IIncidentRecord, string>> ConnectToIncidentRecords()
    {
        return _formCache!.Connect();
    }

    #endregion


    #region Searching

    public void Search(string searchText)
    {
        RunInSession(searchText);
    }

    /// <summary>
    /// Example: from Online with empty text, State goes to Loading, then to Idle, and two events
    /// are raised. From Idle with "abc", State only goes to Loading, and one event is raised.
    /// Events are raised after the lock is released.
    /// </summary>
    protected override bool Prepare(string searchText)
    {
        var oldState = State;

        lock (Lock)
        {
            _state = IncidentRecordSearchState.Searching;
            _additionalResults = false;
        }

        RaiseIfStateChanged(oldState);
        // Re-read so the Idle check compares against Loading, not the state from before this call.
        oldState = State;

        if (string.IsNullOrEmpty(searchText))
        {
            SetResult(_deviceRecords!.Items);

            lock (Lock)
                _state = IncidentRecordSearchState.NoFilter;

            RaiseIfStateChanged(oldState);

            return false;
        }

        // Shows the local match right away. It includes earlier server items, filtered, until the
        // new response replaces them.
        SetResult(FilteredCache(searchText));
        return true;
    }

    private void RaiseIfStateChanged(IncidentRecordSearchState oldState)
    {
        if (oldState != State)
            OnStateChanged();
    }

    private void OnStateChanged()
    {
        StateChanged?.Invoke(this, EventArgs.Empty);
    }

    protected override Task ExecuteAsync(string searchText, CancellationToken token)
    {
        return _semaphore.RunAsync(InternalExecuteUnsafeAsync, searchText, token);
    }

    protected virtual async Task InternalExecuteUnsafeAsync(string searchText, CancellationToken token)
    {
        // Server items are converted and stored in full. Unlike FilteredCache, they are not passed
        // through the local filter before the merge.
        var query = CreateSearchQueryFromText(searchText);
        var response = await Client.PostIncidentSearchV3Async(query, token);
        token.ThrowIfCancellationRequested();
        var result = response.Result;
        _serverRecords = result.Select(CreateSearchResultIncidentRecord).ToList();

        // Merge with device records
        SetResult(FilteredDeviceRecords(searchText).Union(_serverRecords));

        // Read after SetResult, so subscribers already hold the merged list when StateChanged
        // fires.
        var oldState = State;

        lock (Lock)
        {
            token.ThrowIfCancellationRequested();
            _additionalResults = response.GetAdditionalResults();
            _state = IncidentRecordSearchState.SearchComplete;
        }

        RaiseIfStateChanged(oldState);
    }

    /// <summary>
    /// Only logs; neither the cache nor the state is changed here.
    /// </summary>
    protected override void TaskCancelled(OperationCanceledException ex, string input)
    {
        _logger.LogDebug($"Incident record search cancelled");
    }

    protected override void TaskException(Exception ex, string searchText)
    {
        _logger.LogWarning(ex, $"Failed to search server for incident records");

        // Earlier server items are left out here; only device records matching the text remain.
        SetResult(FilteredDeviceRecords(searchText));

        var oldState = State;

        lock (Lock)
            _state = IncidentRecordSearchState.SearchCompleteLocal;

        RaiseIfStateChanged(oldState);
    }

    /// <summary>
    /// Clear and refill happen in one Edit, so subscribers get one change set rather than an empty
    /// list followed by a full one.
    /// </summary>
    private void SetResult(IEnumerable<IIncidentRecord> records)
    {
        _formCache!.Edit(updater =>
        {
            updater.Clear();
            updater.AddOrUpdate(records);
        });
    }

    private IEnumerable<IIncidentRecord> FilteredCache(string searchText)
    {
        // Union compares record objects, not keys, so duplicates by key are settled by AddOrUpdate
        // in SetResult.
        return _serverRecords != null ?
            FilteredDeviceRecords(searchText).Union(_serverRecords.Where(x => FilterRecordLocally(x, searchText))) :
            FilteredDeviceRecords(searchText);
    }

    protected IEnumerable<IIncidentRecord> FilteredDeviceRecords(string searchText)
        => _deviceRecords!.Items.Where(y => FilterRecordLocally(y, searchText));

    /// <summary>
    /// Decides which device records, and in Prepare which stored server items, match the text.
    /// </summary>
    protected abstract bool FilterRecordLocally(IIncidentRecord record, string searchText);
    #endregion

    #region Event Handlers

    private void OnIrRemoved(IEditableIncidentRecord incidentRecord)
    {
        incidentRecord.ValueChanged -= IrOnValueChanged;
    }

    private void OnIrAdded(IEditableIncidentRecord incidentRecord)
    {
        incidentRecord.ValueChanged += IrOnValueChanged;
    }

    /// <summary>
    /// Emits a refresh for that record's key so downstream filters and sorts re-evaluate it after
    /// an edit.
    /// </summary>
    private void IrOnValueChanged(object? sender, EventArgs e)
    {
        if (sender is IEditableIncidentRecord editableIncidentRecord)
            _formCache!.Refresh(editableIncidentRecord);
    }

    #endregion

    #region Conversion

    private SearchQueryV3 CreateSearchQueryFromText(string searchText)
    {
        return new SearchQueryV3
        {
            CcRmsName = GetIrFormCcRmsName(),
            Query = searchText
        };
    }

    private IIncidentRecord CreateSearchResultIncidentRecord(SearchResponseItemV3 responseItem)
    {
        return new SearchResultIncidentRecord(responseItem, _codeTableService);
    }

    #endregion

    #region Helpers

    private string? GetIrFormCcRmsName()
    {
        return _incidentRecordsService.IncidentRecordFormCcRmsName;
    }
    #endregion

    #region Dispose

    /// <summary>
    /// Disposes the device connection before the cache it fed.
    /// </summary>
    protected void DisposeCache()
    {
        _deviceRecords?.Dispose();
        _formCache?.Dispose();
    }

    public override void Dispose()
    {
        // The base task is disposed before the caches it writes into.
        base.Dispose();
        
        DisposeCache();
    }
    #endregion
}

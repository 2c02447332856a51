/*
 * Runs an incident record search whose visible list is an observable cache, filled first from
 * records already on the device and then from a server query. Search hands the text to the session
 * task base. Prepare publishes local results at once: all device records for empty text, otherwise
 * local matches plus earlier server hits that still match. ExecuteAsync then posts the query and
 * replaces the list with local matches joined to the new server hits. State and AdditionalResults
 * are changed under the base Lock, and StateChanged fires only when State actually differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Internal.Util;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using IncidentRecordType = Pelravel.Responder.Records.Services.Model.DeviceRecord.IncidentRecordType;
using FormCategory = Pelravel.Responder.Core.GatewayClients.Generated.Records.FormCategory;

namespace Pelravel.Responder.Records.Services.Internal.Services.IncidentRecord;

public abstract class BaseIncidentRecordSearch : BaseCancellableTask<string>
{
    private readonly ILogger<BaseIncidentRecordSearch> _logger;
    private readonly IIncidentRecordsService _incidentRecordsService;
    private readonly IFactory<IRecordsClient> _clientFactory;
    private readonly ICodeTableService _codeTableService;
        
    /// <summary>
    /// Ir forms displayed in search list view.
    /// The listview only ever contains items pertaining to the current search
    /// </summary>
    private SourceCache<IIncidentRecord, string> _formCache;
        
    /// <summary>
    /// Cache of all ir forms existing on device.
    /// Should not be altered as a result of a search.
    /// </summary>
    private IObservableCache<IEditableIncidentRecord, string> _deviceRecords;

    /// <summary>
    /// Result of last successful search for server records.
    /// </summary>
    private ICollection<IIncidentRecord> _serverRecords;

    /// <summary>
    /// Read and written only inside lock (Lock); callers snapshot State before a change so
    /// RaiseIfStateChanged can compare.
    /// </summary>
    private IncidentRecordSearchState _state;
    private bool _additionalResults;

    /// <summary>
    /// Asks the factory on each access; InternalExecuteUnsafeAsync reads it once per search.
    /// </summary>
    protected IRecordsClient Client => _clientFactory.Create();
        
    /// <summary>
    /// Single-slot gate that ExecuteAsync passes each server search through.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

    public event EventHandler StateChanged;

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

    protected BaseIncidentRecordSearch(
        ILogger<BaseIncidentRecordSearch> logger,
        IIncidentRecordsService incidentRecordsService,
        IFactory<IRecordsClient> clientFactory,
        ICodeTableService codeTableService,
        IUserSessionService sessionService
    ) : base(logger, sessionService)
    {
        _logger = logger;
        _incidentRecordsService = incidentRecordsService;
        _clientFactory = clientFactory;
        _codeTableService = codeTableService;
        
        // Called here so the list already holds the device records before any search runs.
        InitialiseCache();
    }

    protected void InitialiseCache()
    {
        // Repeat calls keep the existing caches; DisposeCache does not null the fields, so calling
        // this after disposal does not rebuild them.
        if (_formCache is not null)
            return;
            
        IncidentRecordType type = _incidentRecordsService.SupportedIncidentRecordType;
        // MotorVehicleRescue records are keyed by DocumentId and every other type by CaseNumber;
        // the key decides which device and server records collapse into one list entry.
        switch (type)
        {
            case IncidentRecordType.MotorVehicleRescue:
                InitialiseCacheByDocumentId();
                break;
            default:
                InitialiseCacheByCaseNumber();
                break;
        }
    }

    private void InitialiseCacheByDocumentId()
    {
        _formCache = new SourceCache<IIncidentRecord, string>(e => e.DocumentId);
        // Hooks ValueChanged on each device record as it arrives and unhooks it on removal, so
        // edits refresh that record's row in _formCache; _deviceRecords stays a live view that
        // searches never modify.
        _deviceRecords = _incidentRecordsService.ConnectToIncidentRecords()
            .OnItemAdded(OnIrAdded)
            .OnItemRemoved(OnIrRemoved, true)
            .AsObservableCache();
        
        // Seeds the list with all device records, matching what an empty search shows.
        _formCache.AddOrUpdate(_deviceRecords.Items);
    }

    private void InitialiseCacheByCaseNumber()
    {
        _formCache = new SourceCache<IIncidentRecord, string>(e => e.CaseNumber);
        _deviceRecords = _incidentRecordsService.ConnectToIncidentRecordsWithCaseNumber()
            .OnItemAdded(OnIrAdded)
            .OnItemRemoved(OnIrRemoved, true)
            .AsObservableCache();
        
        _formCache.AddOrUpdate(_deviceRecords.Items);
    }


    public IObservable<IChangeSet<IIncidentRecord, string>> ConnectToIncidentRecords()
    {
        return _formCache.Connect();
    }

    public void Search(string searchText)
    {
        RunInSession(searchText);
    }

    protected override bool Prepare(string searchText)
    {
        IncidentRecordSearchState initialState = State;
        
        lock (Lock)
        {
            _state = IncidentRecordSearchState.Searching;
            _additionalResults = false;
        }
        
        // Raised outside the lock so handlers never run while Lock is held.
        RaiseIfStateChanged(initialState);

        initialState = State;
        // Null or empty text shows every device record, returns State to None and returns false;
        // other text shows local matches at once and returns true.
        if (string.IsNullOrEmpty(searchText))
        {
            SetResult(_deviceRecords.Items);
            lock (Lock)
            {
                _state = IncidentRecordSearchState.None;
            }
            RaiseIfStateChanged(initialState);

            return false;
        }

        // Shows device matches plus earlier server hits that still match, until the new server
        // response replaces them.
        SetResult(FilteredCache(searchText));
        
        return true;
    }

    private void RaiseIfStateChanged(IncidentRecordSearchState oldState)
    {
        if (oldState != State)
        {
            OnStateChanged();
        }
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
        SearchQuery query = CreateSearchQueryFromText(searchText);

        // An unsupported record type throws ArgumentException here, before any request is sent.
        FormCategory category = GetCategoryFromIrType(_incidentRecordsService.SupportedIncidentRecordType);
        SwaggerResponse<ICollection<SearchResponseItem>> response = await Client.PostIncidentSearchAsync(category, query, token);
        
        ICollection<SearchResponseItem> results = response.Result;

        // Cache items remain as a history of previous search results.
        _serverRecords = results.Select(CreateSearchResultIncidentRecord).ToList();
        // Device records are filtered locally but server hits are taken as returned; because
        // AddOrUpdate is keyed, a server hit sharing a key with a device record (say case "A1" on
        // both) replaces the device entry, since Union yields device records first.
        SetResult(FilteredDeviceRecords(searchText).Union(_serverRecords));
        
        IncidentRecordSearchState searchState = State;
        
        lock (Lock)
        {
            _additionalResults = response.GetAdditionalResults();
            _state = IncidentRecordSearchState.ServerResult;
        }
        
        RaiseIfStateChanged(searchState);
    }

    protected override void TaskCancelled(OperationCanceledException ex, string input)
    {
        _logger.LogDebug("Incident record search cancelled");
    }
    
    /// <summary>
    /// Falls back to local device matches only, dropping server hits that Prepare showed;
    /// _serverRecords is left as it was, so the next Prepare shows them again.
    /// </summary>
    protected override void TaskException(Exception ex, string searchText)
    {
        _logger.LogWarning(ex, "Failed to search server for incident records");
        
        // Resort to returning results already on the device
        SetResult(FilteredDeviceRecords(searchText));
        
        IncidentRecordSearchState initialState = State;
        
        lock (Lock)
        {
            _state = IncidentRecordSearchState.NetworkFailed;
        }
        
        RaiseIfStateChanged(initialState);
    }

    /// <summary>
    /// Clears existing cache results and sets new results
    /// </summary>
    /// <param name="records">Records to include in the cache</param>
    void SetResult(IEnumerable<IIncidentRecord> records)
    {
        // Edit batches the clear and the add into one change set, so subscribers see a single
        // replacement rather than an empty list in between.
        _formCache.Edit(updater =>
        {
            updater.Clear();
            updater.AddOrUpdate(records);
        });
    }

    private IEnumerable<IIncidentRecord> FilteredCache(string searchText)
    {
        // _serverRecords stays null until the first successful server search.
        if (_serverRecords is not null)
        {
            return FilteredDeviceRecords(searchText).Union(_serverRecords.Where(x => FilterRecordLocally(x, searchText)));
        }

        return FilteredDeviceRecords(searchText);
    }

    protected IEnumerable<IIncidentRecord> FilteredDeviceRecords(string searchText)
    {
        return _deviceRecords.Items.Where(y => FilterRecordLocally(y, searchText));
    }

    protected abstract bool FilterRecordLocally(IIncidentRecord record, string searchText);

    private void OnIrRemoved(IEditableIncidentRecord incidentRecord)
    {
        incidentRecord.ValueChanged -= IrOnValueChanged;
    }

    private void OnIrAdded(IEditableIncidentRecord incidentRecord)
    {
        incidentRecord.ValueChanged += IrOnValueChanged;
    }
        
    private void IrOnValueChanged(object sender, EventArgs e)
    {
        // Refresh re-signals the record under its key so downstream subscribers re-evaluate it
        // after an edit.
        if (sender is IEditableIncidentRecord record)
            _formCache.Refresh(record);
    }
    
    private static SearchQuery CreateSearchQueryFromText(string searchText)
    {
        return new SearchQuery
        {
            Query = searchText
        };
    }
    
    private IIncidentRecord CreateSearchResultIncidentRecord(SearchResponseItem responseItem)
    {
        return new SearchResultIncidentRecord(responseItem, _codeTableService);
    }

    /// <summary>
    /// Maps the device-side enum to the gateway enum of the same names, e.g. PatientCare to
    /// FormCategory.PatientCare; any other value throws.
    /// </summary>
    private static FormCategory GetCategoryFromIrType(IncidentRecordType incidentRecordType)
    {
        return incidentRecordType switch
        {
            IncidentRecordType.PatientCare => FormCategory.PatientCare,
            IncidentRecordType.MotorVehicleFire => FormCategory.MotorVehicleFire,
            IncidentRecordType.MotorVehicleCrash => FormCategory.MotorVehicleCrash,
            IncidentRecordType.MotorVehicleRescue => FormCategory.MotorVehicleRescue,
            _ => throw new ArgumentException($"Incident record type {incidentRecordType} is not supported")
        };
    }

    protected void DisposeCache()
    {
        _deviceRecords?.Dispose();
        _formCache?.Dispose();
    }

    /// <summary>
    /// The base is disposed first, then both caches; DisposeCache tolerates fields that were never
    /// set.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        DisposeCache();
    }
}

/*
 * Caches code tables by name, each in an awaitable slot so readers can wait for a table that has
 * not arrived yet. LoadCoreAsync fills the cache from the repository, subscribes to spec updates
 * and then loads the spec in the background. The spec's expected names become an outstanding set,
 * and its bundled tables and later AddCodeTableAsync calls cross names off that set. Once the
 * expected list is known and nothing is outstanding, the provisioned condition is set. One lock
 * guards the dictionary, the set and the flag; SessionEnding cancels waiters, and UnloadCore
 * resets everything.
 */
using Microsoft.Extensions.Logging;
using DynamicData;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Internal.CodeTables.Repository;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Internal.CodeTables;

public class CodeTableService(
    ILogger<CodeTableService> logger,
    IUserSessionService sessionService,
    ISpecService specService,
    ICodeTableRepository codeTableRepository)
    : ICodeTableService, IServerProvisioningComponent, ISessionAware
{
    private readonly ILogger<CodeTableService> _logger = logger;
    private readonly IUserSessionService _sessionService = sessionService;

    /// <summary>
    /// Returns a new list of names that the spec expects but that have not yet been received.
    /// </summary>
    public IReadOnlyCollection<string> OutstandingCodeTableNames
    {
        get
        {
            lock (_lock)
            {
                return _outstandingExpectedCodeTables.ToList();
            }
        }
    }
    
    private readonly ISpecService _specService = specService;
    private readonly ICodeTableRepository _codeTableRepository = codeTableRepository;

    /// <summary>
    /// Stays false until an expected list has been processed, so an empty outstanding set before
    /// any spec load is not read as fully loaded.
    /// </summary>
    private bool _expectedCodeTablesKnown;
    
    private readonly HashSet<string> _outstandingExpectedCodeTables = new();
    /// <summary>
    /// A slot can exist without a value when a reader called GetCodeTableAsync before the table
    /// arrived.
    /// </summary>
    private readonly Dictionary<string, IAwaitableItem<CodeTable>> _codeTableDictionary = new();
    private readonly object _lock = new();
    
    /// <summary>
    /// Set once every expected table is present, failed when loading throws, and cancelled when the
    /// session ends.
    /// </summary>
    private readonly IAwaitableCondition _expectedCodeTablesLoadedCondition = new AwaitableCondition();
    
    public async Task LoadCodeTablesFromSpecAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.LogInformation("Loading code tables from spec");
            LoadCodeTablesFromSpec(await _specService.GetSpecAsync(cancellationToken));
            _logger.LogInformation("Loaded code tables from spec");
        }
        catch (Exception ex)
        {
            // The failure reaches WaitUntilProvisionedAsync waiters and is also rethrown to this
            // caller.
            _expectedCodeTablesLoadedCondition.TryFail(ex);
            throw;
        }
    }


    private void LoadCodeTablesFromSpec(ISpecRoot spec)
    {
        // Expected names are registered before the bundled tables are added. For example, expected
        // {A,B} with A bundled and an empty dictionary leaves outstanding {B} until B arrives.
        ExpectCodeTables(spec.ExpectedCodeTables);
        AddCodeTablesToCache(spec.CodeTables.Values);
        
        CheckExpectedCodeTableLoaded();
    }

    public bool IsProvisioned() => _expectedCodeTablesLoadedCondition.IsSet;

    public Task WaitUntilProvisionedAsync(CancellationToken cancellationToken) =>
        _expectedCodeTablesLoadedCondition.WaitUntilCompleteAsync(cancellationToken);

    
    /// <summary>
    /// Runs on whichever thread raises SpecUpdated; it can add outstanding names but never clears a
    /// condition that is already set.
    /// </summary>
    private void UpdateCodeTablesOnSpecUpdated(object? sender, EventArgs e)
    {
        _logger.LogInformation("Updating code tables from updated spec");
        LoadCodeTablesFromSpec(_specService.AvailableSpec);    
    }

    
    /// <summary>
    /// Names that already have a dictionary slot are not added to the outstanding set.
    /// </summary>
    private void ExpectCodeTables(IEnumerable<string> codeTableIds)
    {
        lock (_lock)
        {
            foreach (var codeTableId in codeTableIds)
            {
                if (!_codeTableDictionary.ContainsKey(codeTableId))
                {
                    _outstandingExpectedCodeTables.Add(codeTableId);
                }
            }

            // Set even for an empty list, so a spec expecting no tables counts as fully loaded.
            _expectedCodeTablesKnown = true;
        }
    }
    
    public async Task AddCodeTableAsync(CodeTable codeTable)
    {
        // The table is cached before the database write, so waiters see it even if PutAsync then
        // throws; the check below still runs.
        AddCodeTableToCache(codeTable);
        try
        {
            await _codeTableRepository.PutAsync(codeTable);
        }
        finally
        {
            CheckExpectedCodeTableLoaded();
        }

        // An empty table still counts as received; it is only logged.
        if (codeTable.Codes.Count == 0)
        {
            _logger.LogWarning("Received empty code table {codeTable}", codeTable.Name);
        }
    }

    private void AddCodeTableToCache(CodeTable codeTable)
    {
        lock (_lock)
        {
            AddCodeTableToCacheWithoutLock(codeTable);
        }
    }
    
    private void AddCodeTablesToCache(IEnumerable<CodeTable> codeTables)
    {
        lock (_lock)
        {
            foreach (var codeTable in codeTables)
            {
                AddCodeTableToCacheWithoutLock(codeTable);
            }
        }
    }

    /// <summary>
    /// Callers must hold _lock.
    /// </summary>
    private void AddCodeTableToCacheWithoutLock(CodeTable codeTable)
    {
        var codeTableName = codeTable.Name;
    
        //If we were expecting this code table then remove it from our outstanding expected code tables
        if (_outstandingExpectedCodeTables.Contains(codeTableName))
        {
            _outstandingExpectedCodeTables.Remove(codeTableName);
        }

        var awaitableCodeTable = GetOrCreateAwaitableCodeTableWithoutLock(codeTableName);
        // Filling the slot completes pending GetCodeTableAsync waiters for this name.
        awaitableCodeTable.Set(codeTable);
    }

    private void CheckExpectedCodeTableLoaded()
    {
        bool allLoaded;
        lock (_lock)
        {
            // The test runs under the lock, but Set runs outside it. For example, known = true,
            // outstanding = 0 and not yet set gives true.
            allLoaded = !_expectedCodeTablesLoadedCondition.IsSet
                        &&  _expectedCodeTablesKnown
                        && _outstandingExpectedCodeTables.Count == 0;
        }

        if (allLoaded)
        {
            _expectedCodeTablesLoadedCondition.Set();
        }
    }
    
    /// <summary>
    /// Unlike GetCodeTableAsync, this never creates a slot, and it returns null for unknown names.
    /// </summary>
    public CodeTable? GetCodeTable(string codeTableId)
    {
        IAwaitableItem<CodeTable>? awaitableCodeTable;
        lock (_lock)
        {
            _codeTableDictionary.TryGetValue(codeTableId, out awaitableCodeTable);
        }

        return awaitableCodeTable?.Value;
    }

    private IAwaitableItem<CodeTable> GetOrCreateAwaitableCodeTable(string codeTableId)
    {
        lock (_lock)
        {
            return GetOrCreateAwaitableCodeTableWithoutLock(codeTableId);
        }
    }

    private IAwaitableItem<CodeTable> GetOrCreateAwaitableCodeTableWithoutLock(string codeTableId)
    {
        if (!_codeTableDictionary.TryGetValue(codeTableId, out var codeTable))
        {
            codeTable = new AwaitableItem<CodeTable>();

            _codeTableDictionary[codeTableId] = codeTable;
        }

        return codeTable;
    }

    /// <summary>
    /// Creates an empty slot for an unknown name, so the caller waits until the table arrives or
    /// the session ends.
    /// </summary>
    public Task<CodeTable?> GetCodeTableAsync(string codeTableId, CancellationToken cancellationToken) =>
        GetOrCreateAwaitableCodeTable(codeTableId).GetValueAsync(cancellationToken);

    /// <summary>
    /// Stored tables fill slots before the spec is read, so names they cover are not marked
    /// outstanding.
    /// </summary>
    public async Task LoadCoreAsync()
    {
        try
        {
            // Load from DB
            AddCodeTablesToCache(await _codeTableRepository.GetAllAsync());
            _logger.LogInformation("Loaded downloaded codetables from DB");
            _specService.SpecUpdated += UpdateCodeTablesOnSpecUpdated;

            // The spec load runs in the background; its failures reach waiters through TryFail,
            // not through this method.
            _sessionService.FireAndForgetInSession(LoadCodeTablesFromSpecAsync, true);
        }
        catch (Exception ex)
        {
            _expectedCodeTablesLoadedCondition.TryFail(ex);
            throw;
        }
    }
    
    /// <summary>
    /// Wakes every waiter by cancelling, but keeps the cached tables until UnloadCore.
    /// </summary>
    public void SessionEnding()
    {
        lock (_lock)
        {
            _expectedCodeTablesLoadedCondition.Cancel();
            _codeTableDictionary.Values.ForEach(awaitable => awaitable.Cancel());
        }
    }

    /// <summary>
    /// Returns to the initial state so a later LoadCoreAsync starts fresh; unsubscribing stops spec
    /// updates from refilling the cleared cache.
    /// </summary>
    public void UnloadCore()
    {
        lock (_lock)
        {
            _expectedCodeTablesLoadedCondition.Reset();
            _outstandingExpectedCodeTables.Clear();
            _expectedCodeTablesKnown = false;
            _codeTableDictionary.Clear();
            _specService.SpecUpdated -= UpdateCodeTablesOnSpecUpdated;
        }
    }
}

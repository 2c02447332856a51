using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Internal.CodeTables.Repository;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Internal.CodeTables;

public class CodeTableService : ICodeTableService
{
    private readonly ILogger<CodeTableService> _logger;

    private readonly IUserSessionService _sessionService;
    private readonly ISpecService _specService;

    private readonly ICodeTableRepository _codeTableRepository;


    private readonly HashSet<string> _outstandingExpectedCodeTables = new();
    private readonly Dictionary<string, IAwaitableItem<CodeTable>> _codeTableDictionary = new();
    private readonly object _lock = new();

    private bool _expectedCodeTablesKnown;

    private readonly IAwaitableCondition _expectedCodeTablesLoadedCondition = new AwaitableCondition();


    public CodeTableService(ILogger<CodeTableService> logger,
                            IUserSessionService sessionService,
                            ISpecService specService,
                            ICodeTableRepository codeTableRepository)
    {
        _logger = logger;
        _sessionService = sessionService;
        _specService = specService;
        _codeTableRepository = codeTableRepository;
    }

    public IReadOnlyCollection<string> OutstandingCodeTableNames
    {
        get { lock (_lock) return _outstandingExpectedCodeTables.ToList(); }
    }

    public async Task LoadCodeTablesFromSpecAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.LogInformation("Loading code tables from spec");

            LoadCodeTablesFromSpec(await _specService.GetSpecAsync(cancellationToken));

            _logger.LogInformation("Loaded code tables from spec");
        }
        catch (Exception exception)
        {
            _expectedCodeTablesLoadedCondition.TryFail(exception);
            throw;
        }
    }

    private void LoadCodeTablesFromSpec(ISpecRoot spec)
    {
        ExpectCodeTables(spec.ExpectedCodeTables);

        AddCodeTablesToCache(spec.CodeTables.Values);

        CheckExpectedCodeTableLoaded();
    }

    public bool IsProvisioned()
    {
        return _expectedCodeTablesLoadedCondition.IsSet;
    }

    public Task WaitUntilProvisionedAsync(CancellationToken cancellationToken)
    {
        return _expectedCodeTablesLoadedCondition.WaitUntilCompleteAsync(cancellationToken);
    }

    private void UpdateCodeTablesOnSpecUpdated(object? sender, EventArgs e)
    {
        _logger.LogInformation("Updating code tables from updated spec");

        LoadCodeTablesFromSpec(_specService.AvailableSpec);
    }

    private void ExpectCodeTables(IEnumerable<string> codeTableIds)
    {
        lock (_lock)
        {
            foreach (string codeTableId in codeTableIds.Where(x => !_codeTableDictionary.ContainsKey(x)))
            {
                _outstandingExpectedCodeTables.Add(codeTableId);
            }

            _expectedCodeTablesKnown = true;
        }
    }

    public async Task AddCodeTableAsync(CodeTable codeTable)
    {
        AddCodeTableToCache(codeTable);

        try
        {
            await _codeTableRepository.PutAsync(codeTable);
        }
        finally
        {
            CheckExpectedCodeTableLoaded();
        }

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

    /// <summary>
    /// Add the given code tables to the code table cache
    /// </summary>
    private void AddCodeTablesToCache(IEnumerable<CodeTable> codeTables)
    {
        lock (_lock)
        {
            foreach (CodeTable codeTable in codeTables)
            {
                AddCodeTableToCacheWithoutLock(codeTable);
            }
        }
    }

    private void AddCodeTableToCacheWithoutLock(CodeTable codeTable)
    {
        string id = codeTable.Name;

        if (_outstandingExpectedCodeTables.Contains(id))
        {
            _outstandingExpectedCodeTables.Remove(id);
        }

        GetOrCreateAwaitableCodeTableWithoutLock(id).Set(codeTable);
    }

    private void CheckExpectedCodeTableLoaded()
    {
        bool isAllExpectedCodeTablesLoaded;

        lock (_lock)
        {
            isAllExpectedCodeTablesLoaded = !_expectedCodeTablesLoadedCondition.IsSet && _expectedCodeTablesKnown &&
                                            _outstandingExpectedCodeTables.Count == 0;
        }

        if (isAllExpectedCodeTablesLoaded)
        {
            _expectedCodeTablesLoadedCondition.Set();
        }
    }

    public CodeTable? GetCodeTable(string codeTableId)
    {
        IAwaitableItem<CodeTable>? codeTableAwaitableItem;
        lock (_lock)
        {
            _codeTableDictionary.TryGetValue(codeTableId, out codeTableAwaitableItem);
        }

        // ReSharper disable once ConstantConditionalAccessQualifier
        // ReSharper disable once ConstantNullCoalescingCondition
        return codeTableAwaitableItem?.Value;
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
        if (!_codeTableDictionary.TryGetValue(codeTableId, out IAwaitableItem<CodeTable>? awaitableCodeTable))
        {
            awaitableCodeTable = new AwaitableItem<CodeTable>();
            _codeTableDictionary[codeTableId] = awaitableCodeTable;
        }

        return awaitableCodeTable;
    }

    public Task<CodeTable> GetCodeTableAsync(string codeTableId, CancellationToken cancellationToken)
    {
        return GetOrCreateAwaitableCodeTable(codeTableId).GetValueAsync(cancellationToken);
    }

    public async Task LoadCoreAsync()
    {
        try
        {
            AddCodeTablesToCache(await _codeTableRepository.GetAllAsync());
            _logger.LogInformation("Loaded downloaded codetables from DB");

            _specService.SpecUpdated += UpdateCodeTablesOnSpecUpdated;
            _sessionService.FireAndForgetInSession(LoadCodeTablesFromSpecAsync, true);
        }
        catch (Exception exception)
        {
            _expectedCodeTablesLoadedCondition.TryFail(exception);
            throw;
        }
    }

    public void SessionEnding()
    {
        lock (_lock)
        {
            _expectedCodeTablesLoadedCondition.Cancel();

            _codeTableDictionary.Values.ForEach(awaitable => awaitable.Cancel());
        }
    }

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

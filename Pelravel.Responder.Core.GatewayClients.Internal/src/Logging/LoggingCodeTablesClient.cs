/*
 * Wraps the concrete CodeTablesClient and forwards each call to it. The single and batch lookups
 * each run inside a server scope, with a start entry and then a success or failure entry.
 * Overloads without a token pass CancellationToken.None to the cancellable overload, so the
 * logging is written only once. The liveness check goes through the base helper. Tenant
 * notifications pass straight through.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.CodeTables;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public class LoggingCodeTablesClient(
    CodeTablesClient child, 
    ILogger<LoggingCodeTablesClient> logger) : 
    LoggingClientBase(LoggingServiceName.CodeTables, logger), ICodeTablesClient
{
    /// <summary>
    /// The field is typed as the interface, but the constructor asks for the concrete class, so the
    /// container must be able to supply CodeTablesClient itself.
    /// </summary>
    private readonly ICodeTablesClient _child = child;

    public Task CheckLivenessAsync()
    {
        return CheckLivenessAsync(CancellationToken.None);
    }

    public Task CheckLivenessAsync(CancellationToken cancellationToken)
    {
        return LogCheckLivenessAsync(() =>
        {
            return _child.CheckLivenessAsync(cancellationToken);
        });
    }

    public Task<CodeTable> GetCodeTableAsync(string codeTableId, string tenantId)
    {
        return GetCodeTableAsync(codeTableId, tenantId, CancellationToken.None);
    }

    /// <summary>
    /// This method is virtual, and the overload without a token calls through it, so an override
    /// changes both overloads.
    /// </summary>
    public virtual async Task<CodeTable> GetCodeTableAsync(string codeTableId, string tenantId, CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => { s.GetItemOperation(ItemType.CodeTable, codeTableId); }))
        {
            _logger.LogStartOperation("Getting code table {codeTableId}", codeTableId);
            try
            {
                var result = await _child.GetCodeTableAsync(codeTableId, tenantId, cancellationToken);
                // The null-conditional access lets a null result log null values. Without it the
                // line would throw inside the try, and the call would be logged as a failure.
                _logger.LogEndOperationSuccess(
                    "Received code table {codeTableId} - level={codeTableLevel}, levelId={codeTableLevelId}",
                     result?.Name, result?.Level, result?.LevelId);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error getting code table");
                // A bare throw rethrows with the original stack trace. The failure entry is
                // written while the scope is still open, so it carries the scope properties.
                throw;
            }
        }
    }

    public Task<ICollection<CodeTable>> GetCodeTablesAsync(string tenantId, IEnumerable<string> codeTableIds)
    {
        return GetCodeTablesAsync(tenantId, codeTableIds, CancellationToken.None);
    }

    public virtual async Task<ICollection<CodeTable>> GetCodeTablesAsync(string tenantId, IEnumerable<string> codeTableIds, CancellationToken cancellationToken)
    {
        // The same codeTableIds sequence goes to the scope, the start entry and the child, so a
        // lazy query may be enumerated more than once. Callers should pass a materialized
        // collection.
        using (BeginServerScope(s => { s.GetItemsOperation(ItemType.CodeTable, codeTableIds); }))
        {
            _logger.LogStartOperation("Getting code tables {codeTableIds}", codeTableIds);
            try
            {
                var result = await _child.GetCodeTablesAsync(tenantId, codeTableIds, cancellationToken);
                _logger.LogEndOperationSuccess("Received {itemCount} code tables", result?.Count);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error getting code tables");
                throw;
            }
        }
    }

    /// <summary>
    /// No scope, start entry or end entry is written for tenant notifications, in either overload.
    /// </summary>
    public Task<ICollection<string>> NotifyAllTenantsAsync()
    {
        return _child.NotifyAllTenantsAsync();
    }

    public Task<ICollection<string>> NotifyAllTenantsAsync(CancellationToken cancellationToken)
    {
        return _child.NotifyAllTenantsAsync(cancellationToken);
    }

    public Task<ICollection<string>> NotifyTenantAsync(string tenantId)
    {
        return _child.NotifyTenantAsync(tenantId);
    }

    public Task<ICollection<string>> NotifyTenantAsync(string tenantId, CancellationToken cancellationToken)
    {
        return _child.NotifyTenantAsync(tenantId, cancellationToken);
    }
}

/*
 * Wraps a code-tables gateway client so that each code table fetch is logged around the real call.
 * A fetch opens a log scope for the requested item or items, writes a start entry, then awaits the
 * wrapped client. It then writes either a success entry with details from the response, or a
 * failure entry before rethrowing the exception. Overloads without a token forward with
 * CancellationToken.None, and liveness checks go through the base's LogCheckLivenessAsync. The
 * notify calls are handed straight to the wrapped client with no scope or entries.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.GatewayClients.Generated.CodeTables;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using static Pelravel.Responder.Infrastructure.Comms.Logging.ILogScopeExtensions;
using static Pelravel.Responder.Infrastructure.Logging.Logger.ILoggerExtensions;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging
{
    /// <summary>
    /// Implements the same interface as the wrapped client, so it can stand in wherever that client
    /// is expected.
    /// </summary>
    public class LoggingCodeTablesClient : LoggingClientBase, ICodeTablesClient
    {
        private readonly ICodeTablesClient _child;

        /// <summary>
        /// The concrete client is taken here but stored as the interface; the base gets the
        /// gateway's service name and the logger, and supplies _logger and BeginServerScope used
        /// below.
        /// </summary>
        public LoggingCodeTablesClient(CodeTablesClient child, ILogger<LoggingCodeTablesClient> logger) : base(LoggingServiceName.CodeTablesGateway, logger)
        {
            _child = child;
        }

        public Task CheckLivenessAsync() => CheckLivenessAsync(CancellationToken.None);
        public Task CheckLivenessAsync(CancellationToken cancellationToken)
        {
            return LogCheckLivenessAsync(() => _child.CheckLivenessAsync(cancellationToken));
        }

        public Task<CodeTable> GetCodeTableAsync(string codeTableId, string tenantId)
            => GetCodeTableAsync(codeTableId, tenantId, CancellationToken.None);

        public virtual async Task<CodeTable> GetCodeTableAsync(string codeTableId, string tenantId, CancellationToken cancellationToken)
        {
            // `using var` keeps the scope open until the method exits, including on the rethrow
            // path, so the start, success and failure entries all fall inside the scope tagged
            // with this code table id.
            using var _ = BeginServerScope(s => s.GetItemOperation(Infrastructure.Logging.Scope.ItemType.Code, codeTableId));

            _logger.LogStartOperation("Getting code table {codeTableId}", codeTableId);

            try
            {
                var response = await _child.GetCodeTableAsync(codeTableId, tenantId, cancellationToken);

                // Null-conditional access lets a null response still be logged as success, with
                // null name, level and level id, instead of throwing inside the logging call.
                _logger.LogEndOperationSuccess("Received code table {codeTableId} - level={codeTableLevel}, levelId={codeTableLevelId}", response?.Name, response?.Level, response?.LevelId);

                return response;
            }
            catch (System.Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error getting code table");
                // A bare throw rethrows the original exception with its stack trace, so wrapping
                // does not change what callers catch.
                throw;
            }
        }

        public Task<ICollection<CodeTable>> GetCodeTablesAsync(string tenantId, IEnumerable<string> codeTableIds)
            => GetCodeTablesAsync(tenantId, codeTableIds, CancellationToken.None);

        public virtual async Task<ICollection<CodeTable>> GetCodeTablesAsync(string tenantId, IEnumerable<string> codeTableIds, CancellationToken cancellationToken)
        {
            using var _ = BeginServerScope(s => s.GetItemsOperation(Infrastructure.Logging.Scope.ItemType.Code, codeTableIds));

            _logger.LogStartOperation("Getting code tables {codeTableIds}", codeTableIds);

            try
            {
                var response = await _child.GetCodeTablesAsync(tenantId, codeTableIds, cancellationToken);

                // A null response logs a null count rather than failing; a response holding 4
                // tables logs 4.
                _logger.LogEndOperationSuccess("Received {itemCount} code tables", response?.Count);

                return response;
            }
            catch (System.Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error getting code tables");
                throw;
            }
        }

        /// <summary>
        /// These four notify overloads return the wrapped client's task directly, so they produce
        /// no scope and no start or end entries.
        /// </summary>
        public Task<ICollection<string>> NotifyAllTenantsAsync() => _child.NotifyAllTenantsAsync();

        public Task<ICollection<string>> NotifyAllTenantsAsync(CancellationToken cancellationToken) => _child.NotifyAllTenantsAsync(cancellationToken);

        public Task<ICollection<string>> NotifyTenantAsync(string tenantId) => _child.NotifyTenantAsync(tenantId);

        public Task<ICollection<string>> NotifyTenantAsync(string tenantId, CancellationToken cancellationToken) => _child.NotifyTenantAsync(tenantId, cancellationToken);
    }
}

/*
 * Pairs CAD success and error callbacks with the handler registered under the same correlation id.
 * When a callback finds a registered handler, it calls that handler outside _lock. When no handler
 * is registered yet, the result is stored in _unhandledResponses so RegisterResponse can replay it
 * later, which it does only for failures. Registered handlers stay in _pendingTransactions until
 * UnRegisterResponse or SessionEnded removes them, so a repeated callback for the same id reaches
 * the same handler again.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System.Collections.Generic;
using System.Threading;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadResponsesService : ICadResponsesService, IDownloadCadHandler
{
    private readonly ILogger<CadResponsesService> _logger;

    /// <summary>
    /// Handlers by correlation id; both dictionaries are read and written only under _lock.
    /// </summary>
    private readonly Dictionary<string, ICadResponseHandler> _pendingTransactions = new ();
    /// <summary>
    /// Results that arrived before their handler was registered; a later result for the same id
    /// overwrites the earlier one.
    /// </summary>
    private readonly Dictionary<string, CadResult> _unhandledResponses = new ();
    private readonly object _lock = new();

    public CadResponsesService(ILogger<CadResponsesService> logger)
    {
        _logger = logger;
    }

    /// <inheritdoc />
    public void HandleCadSuccess(string correlationId, CancellationToken token)
    {
        HandleCompletion(correlationId, transaction => transaction.HandleCadSuccess(token), CadResult.Successful);
    }

    public void HandleCadError(string correlationId, string message, CancellationToken token)
    {
        HandleCompletion(correlationId, transaction => transaction.HandleCadFailure(message, token), () => CadResult.Failure(message, ApiErrorErrorCode.ServerError));
    }

    /// <summary>
    /// The handler is looked up under _lock but invoked after the lock is released, so handler code
    /// never runs with _lock held. unhandledResult is a factory, so the failure result is built
    /// only when no handler exists.
    /// </summary>
    private void HandleCompletion(string correlationId, System.Action<ICadResponseHandler> updateAction, System.Func<CadResult> unhandledResult)
    {
        ICadResponseHandler transaction;
        lock (_lock)
        {
            if (_pendingTransactions.ContainsKey(correlationId))
            {
                transaction = _pendingTransactions[correlationId];
            }
            else
            {
                transaction = null;
                _unhandledResponses[correlationId] = unhandledResult();
                _logger.LogWarning("Could not confirm response with {correlationId}", correlationId);
            }
        }

        if (transaction != null)
        {
            updateAction(transaction);
        }
    }

    public void RegisterResponse(string correlationId, ICadResponseHandler pendingTransaction)
    {
        CadResult unhandledResult;
        lock (_lock)
        {
            // Remove leaves unhandledResult null when nothing was stored for the id;
            // Dictionary.Add throws if the id is already registered.
            _unhandledResponses.Remove(correlationId, out unhandledResult);
            _pendingTransactions.Add(correlationId, pendingTransaction);
        }

        // A stored success is dropped here. Only a stored failure is replayed, with
        // CancellationToken.None because there is no caller token to pass.
        if (unhandledResult is { Success: false })
        {
            pendingTransaction.HandleCadFailure(unhandledResult.Message, CancellationToken.None);
        }
    }

    public void UnRegisterResponse(string correlationId)
    {
        if (correlationId != null)
        {
            lock (_lock)
            {
                _unhandledResponses.Remove(correlationId);
                _pendingTransactions.Remove(correlationId);
            }
        }
    }

    public void SessionEnded()
    {
        lock (_lock)
        {
            _unhandledResponses.Clear();
            _pendingTransactions.Clear();
        }
    }
}

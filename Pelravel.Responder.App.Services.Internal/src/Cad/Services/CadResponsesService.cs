/*
 * Matches dispatch replies to the handlers waiting for them, by correlation id. A request
 * registers its handler, and success or error replies are routed to it. A reply that comes before
 * its handler is registered is kept, so a failure can still be delivered at registration. Both
 * maps share one lock, and handler callbacks run outside it.
 */
using Microsoft.Extensions.Logging;

using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Services;
using System.Diagnostics.CodeAnalysis;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

/// <inheritdoc />
public class CadResponsesService : ICadResponsesService, IDownloadCadHandler
{
    private readonly ILogger<CadResponsesService> _logger;
    private readonly Dictionary<string, ICadResponseHandler> _pendingTransactions = [];
    /// <summary>
    /// Replies that arrived before any handler was registered, keyed by correlation id.
    /// </summary>
    private readonly Dictionary<string, CadResult> _unhandledResponses = [];
    private readonly object _lock = new();

    /// <inheritdoc />
    public CadResponsesService(ILogger<CadResponsesService> logger)
    {
        _logger = logger;
    }

    /// <inheritdoc />
    public void HandleCadSuccess(string correlationId, CancellationToken token)
    {
        HandleCompletion(correlationId, transaction => transaction.HandleCadSuccess(token), CadResult.Successful);
    }

    /// <inheritdoc />
    public void HandleCadError(string correlationId, CadResult message, CancellationToken token)
    {
        HandleCompletion(correlationId,
            transaction => transaction.HandleCadFailure(message, token),
            () => message);
    }

    private void HandleCompletion(string correlationId, Action<ICadResponseHandler> updateAction, Func<CadResult> unhandledResult)
    {
        ICadResponseHandler? transaction;
        lock (_lock)
        {
            if (_pendingTransactions.TryGetValue(correlationId, out var pendingTransaction))
            {
                transaction = pendingTransaction;
            }
            else
            {
                transaction = null;
                // A later unmatched reply for the same id replaces the one kept before it.
                _unhandledResponses[correlationId] = unhandledResult();
                _logger.LogWarning("Could not confirm response with {correlationId}", correlationId);
            }
        }

        if (transaction != null)
        {
            // Runs outside the lock so a slow handler does not block other replies or
            // registrations.
            updateAction(transaction);
        }
    }

    /// <inheritdoc />
    public void RegisterResponse([NotNull] string correlationId, [NotNull] ICadResponseHandler pendingTransaction)
    {
        CadResult? unhandled;
        lock (_lock)
        {
            // An early reply is replayed only when it was a failure; a buffered success is removed
            // without being passed on.
            _unhandledResponses.Remove(correlationId, out unhandled);

            // Registering an id that is already pending throws here.
            _pendingTransactions.Add(correlationId, pendingTransaction);
        }

        if (unhandled is { Success: false })
        {
            pendingTransaction.HandleCadFailure(unhandled, CancellationToken.None);
        }
    }

    /// <inheritdoc />
    public void UnRegisterResponse(string? correlationId)
    {
        // A null id is ignored, and removing an unknown id does nothing.
        if (correlationId != null)
        {
            lock (_lock)
            {
                _unhandledResponses.Remove(correlationId);
                _pendingTransactions.Remove(correlationId);
            }
        }
    }

    /// <inheritdoc />
    public void SessionEnded()
    {
        lock (_lock)
        {
            _unhandledResponses.Clear();
            _pendingTransactions.Clear();
        }
    }
}

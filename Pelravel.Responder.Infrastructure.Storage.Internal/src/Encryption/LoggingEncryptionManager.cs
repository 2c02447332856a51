/*
 * Gives the storage stream encryption to logging once global encryption becomes available, without
 * blocking construction. If the wait fails or is cancelled at shutdown, logging is set to null
 * instead.
 */
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Logging;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption;

/// <summary>
/// Connects storage encryption to logging (for logging encryption)
/// </summary>
public class LoggingEncryptionManager : IShutdownAware
{
    private readonly IEncryptionKeyManager _encryptionKeyManager;
    private readonly IStreamEncryption _streamEncryption;
    private readonly CancellationTokenSource _cts = new();

    public LoggingEncryptionManager(IEncryptionKeyManager encryptionKeyManager,
        IStreamEncryption streamEncryption)
    {
        _encryptionKeyManager = encryptionKeyManager;
        _streamEncryption = streamEncryption;
        FireAndForgetConnectLoggingEncryption();
    }

    /// <summary>
    /// The returned task is not awaited. ConnectLoggingEncryptionAsync catches every exception
    /// itself, so none is left unobserved.
    /// </summary>
    private void FireAndForgetConnectLoggingEncryption()
    {
        ConnectLoggingEncryptionAsync();
    }

    private async Task ConnectLoggingEncryptionAsync()
    {
        try
        {
            // ConfigureAwait(false) lets the continuation run on any thread rather than on the
            // context that constructed the manager.
            await _encryptionKeyManager.GlobalEncryptionAvailable.WaitUntilCompleteAsync(_cts.Token)
                .ConfigureAwait(false);
            LoggingStreamEncryption.Set(_streamEncryption);
        }
        catch
        {
            LoggingStreamEncryption.Set(null);
        }
    }

    public Task ShutdownAsync()
    {
        // Cancelling ends a wait that is still in progress. That takes the catch path, which sets
        // logging encryption to null.
        _cts.Cancel(true);
        return Task.CompletedTask;
    }
    }

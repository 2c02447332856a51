/*
 * Holds one change to a distribution item: its details, a shared semaphore, failure state and its
 * own cancellation source. Cancel stops the change, and GetLinkedCancellationToken gives tokens
 * that fire on this change's cancellation or on a caller's token.
 */
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Models.Item;
using Pelravel.Responder.Core.Distribution.Processor;
using System;
using System.Threading;

using Exception = System.Exception;

namespace Pelravel.Responder.Core.Distribution.Internal.Models.Change;

public class DistributionChange : IDistributionChange
{
    /// <summary>
    /// Each change owns this source; CancellationToken and IsCancelled both read it.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource = new();
    private CancellationTokenSource _linkedCancellationTokenSource;

    public DistributionChange(
        IDistributionItem item,
        ChangeDetails details,
        SemaphoreSlim changeSemaphore)
    {
        Item = item;
        Details = details;
        ChangeSemaphore = changeSemaphore;
    }

    public IDistributionItem Item { get; }
    public CancellationToken CancellationToken => _cancellationTokenSource.Token;
    public ChangeDetails Details { get; }
    public SemaphoreSlim ChangeSemaphore { get; }
    public Exception Exception { get; set; }
    public bool Retryable { get; set; }
    public string Index => Details.Index;
    /// <summary>
    /// Setting Exception alone marks the change failed, whatever Retryable holds.
    /// </summary>
    public bool IsFailed => Exception != null;
    public bool IsCancelled => _cancellationTokenSource.IsCancellationRequested;
    public bool IsUnknownType => Details.Type == ResourceType.Unknown;

    public void Cancel()
        => _cancellationTokenSource.Cancel();

    public CancellationToken GetLinkedCancellationToken(CancellationToken cancellationToken)
    {
        var linked = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, cancellationToken);
        // Swaps in the new linked source atomically and disposes the one it replaces, so only the
        // newest link stays registered.
        Interlocked.Exchange(ref _linkedCancellationTokenSource, linked)?.Dispose();
        return linked.Token;
    }
}

/*
 * Declares a batch updater for serial numbers and a disposable pending task that takes an updater
 * and accepts update requests, optionally flagged as priority.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public interface ISerialNumberUpdater
{
    Task UpdateBatchesAsync(CancellationToken token);
}

public interface ISerialNumbersUpdatePendingTask : IPendingTask, IDisposable
{
    void Initialise(ISerialNumberUpdater updater);
    void RequestUpdate(bool isPriority = false);
}

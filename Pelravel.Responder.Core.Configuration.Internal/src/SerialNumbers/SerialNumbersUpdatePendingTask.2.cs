/*
 * Pending task that refreshes serial-number batches. RequestUpdate marks it pending with priority
 * 1 for priority requests or 0 otherwise. Running it calls the updater's UpdateBatchesAsync, so
 * Initialise must be called first, because the updater field starts as null.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public class SerialNumbersUpdatePendingTask : BasePendingTask, ISerialNumbersUpdatePendingTask
{
    private ISerialNumberUpdater _updater = null!;

    public SerialNumbersUpdatePendingTask(ILogger<SerialNumbersUpdatePendingTask> logger) : base(logger) { }

    public void Initialise(ISerialNumberUpdater updater)
    {
        _updater = updater;
    }

    public void RequestUpdate(bool isPriority = false)
    {
        SetPendingWithPriority(isPriority ? 1 : 0);
    }

    protected override Task DoExecuteAsync(CancellationToken cancellationToken)
    {
        return _updater.UpdateBatchesAsync(cancellationToken);
    }
}

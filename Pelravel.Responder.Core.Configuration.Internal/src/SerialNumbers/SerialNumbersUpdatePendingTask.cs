/*
 * Pending task that marks itself due at high or normal priority and, when the runner executes it,
 * delegates to the updater; Initialise must be called before it runs, or execution throws.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public class SerialNumbersUpdatePendingTask : BasePendingTask, ISerialNumbersUpdatePendingTask
{
    private ISerialNumberUpdater? _updater;

    public SerialNumbersUpdatePendingTask(
        ILogger<SerialNumbersUpdatePendingTask> logger)
		: base(logger)
	{	}


    public void Initialise(ISerialNumberUpdater updater)
    {
        _updater = updater;
    }


    public void RequestUpdate(bool isPriority = false)
    {
        SetPending(isPriority ? SchedulePriority.High : SchedulePriority.Normal);
    }

    protected override Task DoExecuteAsync(
        CancellationToken cancellationToken)
    {
        return _updater!.UpdateBatchesAsync(cancellationToken);
    }
}

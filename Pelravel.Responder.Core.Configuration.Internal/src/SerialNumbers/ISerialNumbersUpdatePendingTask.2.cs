/*
 * Pending-task contract for serial number updates. It receives the updater through Initialise and
 * accepts update requests, which can be flagged as priority.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public interface ISerialNumbersUpdatePendingTask : IPendingTask
{
    void Initialise(ISerialNumberUpdater updater);

    /// <summary>
    /// isPriority defaults to false, so a plain call makes an ordinary request.
    /// </summary>
    void RequestUpdate(bool isPriority = false);
}

/*
 * One change as handed to processors: its details, a cancellation token and flag, and a semaphore
 * tied to the change. Exception and Retryable are the only settable members on the interface.
 */
using Pelravel.Responder.Core.Distribution.Change;
using System;
using System.Threading;

namespace Pelravel.Responder.Core.Distribution.Processor
{
    public interface IDistributionChange
    {
        #region Public Properties
        bool IsCancelled { get; }

        CancellationToken CancellationToken { get; }

        ChangeDetails Details { get; }

        SemaphoreSlim ChangeSemaphore { get; }

        Exception? Exception { get; set; }

        bool Retryable { get; set; }
        #endregion

        #region Public Methods
        CancellationToken GetLinkedCancellationToken(CancellationToken cancellationToken);
        #endregion
    }
}

/*
 * Reports the state of the pending distribution changes: how many wait to be processed, and
 * whether any of them failed and waits for a retry. The About dialog shows both.
 */
namespace Pelravel.Responder.Core.Distribution.Services
{
    public interface IDistributionStatusService
    {
        #region Public Properties
        int InactiveChangeCount { get; }

        bool HasErrorsAwaitingRetry { get; }
        #endregion
    }
}

/*
 * Queues login and unlock operations through a single-slot semaphore, cancelling whichever one was
 * started before. Each call cancels the previous token source, installs a fresh one the caller may
 * configure, then runs its operation through the semaphore with the new token. ShutdownAsync
 * cancels the current token and completes once it acquires the semaphore.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.Login.Internal.Login
{
    public class LoginQueuer : ILoginQueuer, IShutdownAware
    {
        /// <summary>
        /// Initial and maximum count of one, so at most one holder at a time.
        /// </summary>
        private readonly SemaphoreSlim _loginOrUnlockSemaphore = new SemaphoreSlim(1, 1);

        private CancellationTokenSource _loginCancellationTokenSource = new CancellationTokenSource();

        public async Task<T> CancelPreviousAndQueueAsync<T>(Func<CancellationToken, Task<T>> operation,
            Action<CancellationTokenSource> cancellationConfiguration = null)
        {
            var cancellationToken = CancelPreviousAndSetupNewCancellation(cancellationConfiguration);
            return await _loginOrUnlockSemaphore.RunAsync(operation, cancellationToken);
        }

        public async Task CancelPreviousAndQueueAsync(Func<CancellationToken, Task> operation,
            Action<CancellationTokenSource> cancellationConfiguration = null)
        {
            var cancellationToken = CancelPreviousAndSetupNewCancellation(cancellationConfiguration);
            await _loginOrUnlockSemaphore.RunAsync(operation, cancellationToken);
        }

        private CancellationToken CancelPreviousAndSetupNewCancellation(Action<CancellationTokenSource> cancellationConfiguration = null)
        {
            CancelPrevious();
            return SetupNewCancellation(cancellationConfiguration);
        }

        private void CancelPrevious()
        {
            if (_loginCancellationTokenSource != null)
            {
                _loginCancellationTokenSource.Cancel();
                // Cleared so that a later CancelPrevious, such as the one in ShutdownAsync, skips
                // a source that has already been cancelled.
                _loginCancellationTokenSource = null;
            }
        }

        private CancellationToken SetupNewCancellation(Action<CancellationTokenSource> cancellationConfiguration = null)
        {
            _loginCancellationTokenSource = new CancellationTokenSource();
            // The hook runs before the token is handed out, for example to call CancelAfter for a
            // timeout, so the setting applies to the operation from its start.
            cancellationConfiguration?.Invoke(_loginCancellationTokenSource);
            return _loginCancellationTokenSource.Token;
        }

        public Task ShutdownAsync()
        {
            CancelPrevious();
            return _loginOrUnlockSemaphore.WaitAsync();
        }
    }
}

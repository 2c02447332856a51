/*
 * Runs as a background task that writes one preference item. It listens to its wrapper's
 * SaveRequested event and marks itself pending, and when the runner executes it, it calls the
 * wrapper's SaveAsync.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Core.Preferences.PendingTasks;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Preferences.Internal.PendingTasks
{
    public class SavePreferencePendingTask : BasePendingTask, IParameterized<ISavePreferenceWrapper>
    {
        private ISavePreferenceWrapper _preferenceWrapper;

        public SavePreferencePendingTask(ILogger<SavePreferencePendingTask> logger) : base(logger)
        {
        }

        /// <summary>
        /// Call this once, before the task runs; a second call would add another subscription and
        /// leave the first wrapper's handler attached.
        /// </summary>
        public void Initialize(ISavePreferenceWrapper preferenceWrapper)
        {
            _preferenceWrapper = preferenceWrapper;
            _preferenceWrapper.SaveRequested += OnSaveRequested;
        }

        private void OnSaveRequested(object sender, EventArgs e) => SetPending();

        protected override Task DoExecuteAsync(CancellationToken cancellationToken) => _preferenceWrapper.SaveAsync();

        public override void Dispose()
        {
            base.Dispose();
            // The null check covers disposal before Initialize. Unsubscribing stops the wrapper
            // from marking a disposed task pending and from keeping it reachable.
            if (_preferenceWrapper != null)
            {
                _preferenceWrapper.SaveRequested -= OnSaveRequested;
            }
        }
    }
}

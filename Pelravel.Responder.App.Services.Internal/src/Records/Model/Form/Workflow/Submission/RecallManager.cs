/*
 * Sends a recall request for one form and tracks its progress. Initialize must be called with the
 * form first, because Lock, Status, requests and Dispose all use it. RequestRecallAsync clears any
 * earlier recall error notification and runs the server call through the comms concurrency
 * service, keyed by form id. On success it reloads the form from the response. On failure it
 * raises an error notification whose retry calls the same method again. Every status change is
 * published through StatusChanged.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Notifications;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms;
using Pelravel.Responder.App.Services.Records.Notifications;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission
{
    public class RecallManager : IRecallManagerInternal
    {
        private readonly ILogger<RecallManager> _logger;
        private readonly IFactory<IRecordsClient> _clientFactory;
        private readonly IFormCommsConcurrencyService _commsConcurrencyService;
        private readonly IFormNotificationServiceInternal _formNotificationService;

        /// <summary>
        /// The null-forgiving initializer only satisfies nullability checks. The field stays null
        /// until Initialize, so reading Lock or Status before then dereferences null.
        /// </summary>
        private IFormInternal _form = null!;
        private RecallStatus _status;

        public event EventHandler<RecallStatusChangedEventArgs>? StatusChanged;

        public RecallManager(
            ILogger<RecallManager> logger,
            IFactory<IRecordsClient> clientFactory,
            IFormCommsConcurrencyService commsConcurrencyService,
            IFormNotificationServiceInternal formNotificationService
        )
        {
            _logger = logger;
            _clientFactory = clientFactory;
            _commsConcurrencyService = commsConcurrencyService;
            _formNotificationService = formNotificationService;
        }

        /// <summary>
        /// Uses the form's own lock, so recall status reads and writes are serialized with any
        /// other code that locks the form.
        /// </summary>
        public object Lock => _form.Lock;
        public RecallStatus Status
        {
            get
            {
                lock (Lock)
                {
                    return _status;
                }
            }
            private set
            {
                // The compare and assignment happen under the lock, but the event is raised after
                // it is released, so handlers never run while the form lock is held.
                var raiseEvent = false;
                lock (Lock)
                {
                    if (!Equals(_status, value))
                    {
                        _status = value;
                        raiseEvent = true;
                    }
                }

                // Only raise this event when the value has changed
                if (raiseEvent)
                {
                    StatusChanged?.Invoke(this, new RecallStatusChangedEventArgs(_form.Id, value));
                }
            }
        }

        public void Initialize(IFormInternal form)
        {
            _form = form;
        }

        public async Task RequestRecallAsync(WorkflowUpdateRequest properties)
        {
            // On a normal run Status moves Sending, then Approved or Error, then Idle. Each step
            // differs from the one before, so subscribers get three events in a row and the method
            // always ends at Idle.
            Status = RecallStatus.Recalling;
            _formNotificationService.NotifyErrorResolved(_form.Id, FormTransactionType.FailedToRecall);

            var success = false;
            var response = await _commsConcurrencyService.RunSynchronisationAsync(_form.Id,
                async token => await UpdateWorkflowStateUnsafeAsync(properties, token), CancellationToken.None);

            // A null response, which UpdateWorkflowStateUnsafeAsync returns after catching an
            // exception, counts as a failure.
            if (response is not null)
            {
                // Only a SUCCESSFUL result counts as success, and only then is the form reloaded
                // from the response.
                success = response.WorkflowResult.Result == WorkflowUpdateResultResult.SUCCESSFUL;
                if (success)
                {
                    _form.LoadFromServer(response, true);
                }
            }

            Status = success ? RecallStatus.Success : RecallStatus.Error;

            if (!success)
            {
                // The retry delegate repeats the whole request with the same properties, starting
                // again from Sending.
                _formNotificationService.NotifyError(_form.Id,
                    FormTransactionType.FailedToRecall,
                    () => RequestRecallAsync(properties));
            }

            Status = RecallStatus.Idle;
        }

        /// <summary>
        /// Writes the backing field directly, bypassing both the lock and the change event, so
        /// subscribers are not told about this reset.
        /// </summary>
        public void ResetRecallStatus(Core.DataModel.Services.Base.Form.Node.IFormUpdateContext context)
        {
            _status = RecallStatus.Idle;
        }

        /// <summary>
        /// Creates a new client on each call and sends the request for the form's CcRmsName and id.
        /// Any exception, including cancellation through the token, is logged and turned into a
        /// null result, so callers never see it thrown.
        /// </summary>
        private async Task<WorkflowUpdateResponse?> UpdateWorkflowStateUnsafeAsync(WorkflowUpdateRequest properties,
            CancellationToken cancellationToken)
        {
            var ccRmsName = _form.FormInfo.CcRmsName;
            var id = _form.Id;
            try
            {
                var client = _clientFactory.Create();
                var updateResult =
                    await client.UpdateWorkflowStateAsync(ccRmsName, id, properties, cancellationToken);
                return updateResult.Result;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "Failed to send recall request for {ccRmsName} with {id}",
                    ccRmsName,
                    id);
                return null;
            }
        }

        public void Dispose()
        {
            // Disposing clears any outstanding recall error notification for the form, which again
            // needs Initialize to have run.
            _formNotificationService.NotifyErrorResolved(_form.Id, FormTransactionType.FailedToRecall);
        }
    }
}

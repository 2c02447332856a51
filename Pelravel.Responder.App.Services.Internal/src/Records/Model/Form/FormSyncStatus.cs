/*
 * Works out a form's upload and download sync state from its send status, receive status and
 * online validation retrieval status, and leaves the base summary to combine the two. The
 * constructor computes the status at once, so a new form has a correct state before any update
 * runs. Later recalculations go through the method that takes a form update context. That method
 * notifies listeners only when the recalculation returns true, and it does so after the update has
 * run.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public class FormSyncStatus : SyncStatusSummary, IFormSyncStatusInternal
    {
        private readonly IFormInternal _form;
    
        public FormSyncStatus(Form form) : base(form.Lock, Guid.NewGuid().ToString())
        {
            _form = form;
            // This must run after _form is assigned, because both calculations read the form's
            // current statuses.
            InitialiseStatus();
        }

        private void InitialiseStatus()
        {
            CalculateAndUpdateSyncStatus();
        }

        public void CalculateAndUpdateSyncStatus(IFormUpdateContext context)
        {
            // The notification goes to RunActionPostUpdate rather than being raised here, so
            // listeners never see a half-applied form update.
            if (CalculateAndUpdateSyncStatusUnsafe())
            {
                context.RunActionPostUpdate(InformListenersStateChange);
            }
        }

        protected override SyncStatus CalculateUploadSyncStatusUnsafe()
        {
            var currentSendStatus = _form.SendStatus;

            // Any send status not listed, including future enum members, maps to None, meaning no
            // upload activity is shown.
            return currentSendStatus switch
            {
                SendStatus.Sending => SyncStatus.Syncing,
                SendStatus.Error or SendStatus.InvalidFormPayload or SendStatus.SubmissionServiceErrorResponse => SyncStatus.Error,
                SendStatus.PendingLocalCopy or SendStatus.PendingServerCopy => SyncStatus.Pending,
                _ => SyncStatus.None,
            };
        }

        protected override SyncStatus CalculateDownloadSyncStatusUnsafe()
        {
            var currentReceiveStatus = _form.ReceiveStatus;
            var currentOnlineValidationRetrievalStatus = _form.InternalOnlineValidationManager.RetrievalStatus;

            // The checks run in order of precedence: Error first, then Syncing, then Pending. For
            // example, a form with ReceiveStatus.Updating whose validation retrieval is in Error
            // reports Error, not Syncing.
            if (currentReceiveStatus == ReceiveStatus.TimedOut || 
                currentOnlineValidationRetrievalStatus == ValidationRetrievalStatus.Error)
            {
                return SyncStatus.Error;
            }
            
            if (currentReceiveStatus == ReceiveStatus.Updating || 
                currentOnlineValidationRetrievalStatus == ValidationRetrievalStatus.Retrieving)
            {
                return SyncStatus.Syncing;
            }

            if (currentOnlineValidationRetrievalStatus == ValidationRetrievalStatus.AwaitingRetrieval)
            {
                return SyncStatus.Pending;
            }
            
            return SyncStatus.None;
        }
    }
}

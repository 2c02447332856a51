/*
 * Derives a form's upload and download sync status from its sync manager and online-validation
 * manager, on top of the shared SyncStatusSummary base, which gets the form's lock and a fresh
 * random id. The status is computed once at construction. Later calls with an update context
 * recompute it and hold back the listener notification until the form update finishes.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form;

using Core.DataModel.Services.Base.Form.Node;
using Core.Media.Syncing;
using Pelravel.Responder.App.Services.Records.Model;
using Workflow.OnlineValidation;

public class FormSyncStatusSummary : SyncStatusSummary, IFormSyncStatusSummaryInternal
{
    private readonly IFormInternal _form;
    private readonly IFormSyncManagerInternal _syncManager;

    public FormSyncStatusSummary(IFormInternal form, IFormSyncManagerInternal syncManager) : base(
        form.Lock,
        Guid.NewGuid().ToString())
    {
        _form = form;
        _syncManager = syncManager;

        InitialiseStatus();
    }

    private void InitialiseStatus()
    {
        CalculateAndUpdateSyncStatus();
    }

    public void CalculateAndUpdateSyncStatus(IFormUpdateContext context)
    {
        // Listeners are told only when the recalculation returns true, and that call is queued on
        // the context to run after the update, not straight away.
        if (CalculateAndUpdateSyncStatusUnsafe())
        {
            context.RunActionPostUpdate(InformListenersStateChange);
        }
    }

    protected override SyncStatus CalculateUploadSyncStatusUnsafe()
    {
        // Unsent and New both count as awaiting send; any status not listed here
        // falls through to None.
        return _syncManager.SendStatus switch
        {
            SendStatus.Unsent => SyncStatus.Pending,
            SendStatus.New => SyncStatus.Pending,
            SendStatus.Sending => SyncStatus.Syncing,
            SendStatus.Error => SyncStatus.Error,
            SendStatus.TooLarge => SyncStatus.Error,
            SendStatus.Conflicted => SyncStatus.Error,
            _ => SyncStatus.Synced
        };
    }

    protected override SyncStatus CalculateDownloadSyncStatusUnsafe()
    {
        ReceiveStatus receiveStatus = _syncManager.ReceiveStatus;
        ValidationRetrievalStatus validationStatus = _form.InternalOnlineValidationManager.RetrievalStatus;

        // The checks run in order of precedence: an error on either side beats activity, so
        // Receiving with a validation Error gives Error, and activity beats a validation retrieval
        // that is still pending.
        if (receiveStatus == ReceiveStatus.Error || validationStatus == ValidationRetrievalStatus.Error)
        {
            return SyncStatus.Error;
        }

        if (receiveStatus == ReceiveStatus.Receiving || validationStatus == ValidationRetrievalStatus.Retrieving)
        {
            return SyncStatus.Syncing;
        }

        if (validationStatus == ValidationRetrievalStatus.AwaitingRetrieval)
        {
            return SyncStatus.Pending;
        }

        return SyncStatus.Synced;
    }
}

/*
 * Tracks a form's synchronization with the server through four separate statuses: save, send,
 * receive and delete, each with its own change event. Flags describe distribution, conflict
 * resolution, local creation, server presence, transience and revert-value tracking. Predicate
 * methods decide whether the form needs saving, sending or validation, or deletion.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using PendingTask = Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Core.Media.Syncing;
using System;

namespace Pelravel.Responder.App.Services.Records.Model;

/// <summary>
/// Status properties hold the last known value, so a listener re-reads the matching property when
/// its event fires.
/// </summary>
public interface IFormSyncManager
{
    /// <summary>
    /// One event per status lets a listener follow only the status it shows.
    /// </summary>
    event EventHandler SaveStatusChanged;
    event EventHandler SendStatusChanged;
    event EventHandler ReceiveStatusChanged;
    event EventHandler DeleteStatusChanged;

    bool IsManagedByDistribution { get; }

    /// <summary>
    /// Indicates the form cannot be modified when in conflict state. Set for example
    /// if the server version is pulled.
    /// </summary>
    bool IsRequiredForConflictResolution { get; }

    /// <summary>
    /// see <see cref="IFormMetaData.IsLocallyCreated"/>
    /// </summary>
    bool IsLocallyCreated { get; }

    /// <summary>
    /// see <see cref="IFormMetaData.IsOnServer"/>
    /// </summary>
    bool IsOnServer { get; }

    /// <summary>
    /// The last known save status of the form.
    /// </summary>
    SaveStatus SaveStatus { get; }

    /// <summary>
    /// The last known send status of the form.
    /// </summary>
    SendStatus SendStatus { get; }

    /// <summary>
    /// The last known receive status of the form.
    /// </summary>
    ReceiveStatus ReceiveStatus { get; }

    /// <summary>
    /// The last known deletion status of the form.
    /// </summary>
    DeleteStatus DeleteStatus { get; }

    /// <summary>
    /// A snapshot view of the form's syncing status to the server.
    /// </summary>
    /// <remarks>If there is no, statue information for the form, this may be null</remarks>
    ISyncStatusSummary SyncStatusSummary { get; }

    /// <summary>
    /// see <see cref="IFormMetaData.IsTransient"/>
    /// </summary>
    bool IsTransient { get; }

    /// <summary>
    /// Checks if the form's react status should be set via <see cref="IFormSyncManager.ForceTrackRevertValue"/>
    /// on the next save.
    /// </summary>
    bool IsForceTrackRevertValue { get; }

    /// <summary>
    /// Checks if the form should be saved, even though it hasn't changed, to update
    /// the revert value. Set via <see cref="ShouldSaveRevertValue"/>
    /// </summary>
    bool ShouldSaveRevertValue { get; }

    /// <summary>
    /// The bool says whether sending or validation is needed. The out parameters add the scheduling
    /// priority and whether this is a retry after an error. C# makes them assigned on every return,
    /// but this contract gives them no meaning when the result is false.
    /// </summary>
    bool RequiresSendOrValidate(out PendingTask.SchedulePriority priority, out bool isErrorRetry);

    /// <summary>
    /// The last known save state of the form.
    /// </summary>
    bool RequiresSave();

    /// <summary>
    /// Checks if the form ought to be deleted due to a server action or a local user action.
    /// </summary>
    bool IsDeleted();

    /// <summary>
    /// Checks if the form should have the react status updated on the next save.
    /// </summary>
    bool IsTrackingRevertValue();
}

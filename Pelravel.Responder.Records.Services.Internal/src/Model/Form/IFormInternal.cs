using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Events;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Duplication;
using Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form;

/// <summary>
/// Provides internal functionality for a form
/// </summary>
public interface IFormInternal
    : IForm, IEditableForm, IRootNode, INodeCompleteStatus, IEntityInfoSource
    , IToDoItem, IEntityMetadataProvider, IVisitable
{
    /// <summary>
    /// Fired when the form is edited internally
    /// </summary>
    event InternalUpdateEvent<IFormUpdateContext>? InternalFormEdited;

    /// <summary>
    /// Fired when the conflict response is received
    /// </summary>
    event EventHandler<Core.GatewayClients.Generated.Records.Form>? ConflictResponseReceived;

    /// <summary>
    /// The lock object for form operations
    /// </summary>
    object Lock { get; }

    /// <summary>
    /// Provides internal form meta data
    /// </summary>
    IInternalFormMetaData? InternalFormMetaData { get; }

    /// <summary>
    /// Checks that we loaded from a non draft version
    /// </summary>
    bool IsOnServer { get; }

    /// <summary>
    /// The print template of the form
    /// </summary>
    string PrintTemplate { get; }

    /// <summary>
    /// Provides the internal entity workflow monitor of the form
    /// </summary>
    IInternalFormEntityWorkflowMonitor InternalFormEntityWorkflowMonitor { get; }

    /// <summary>
    /// Sets the state to pending download
    /// </summary>
    void PendingUpdate();

    /// <summary>
    /// Sets the state to error downloading
    /// </summary>
    void ErrorDownloadingUpdate();

    /// <summary>
    /// Sets the form expiry date
    /// </summary>
    void SetFormExpiryDate(DateTimeOffset? expiry);

    /// <summary>
    /// Unsafely sets the form expiry date for migration
    /// </summary>
    void SetFormExpiryDateUnsafe(DateTimeOffset? expiry, IFormUpdateContext context);

    /// <summary>
    /// Load the form state from the server dto
    /// </summary>
    /// <param name="dto"></param>
    /// <param name="isFromDistribution">whether load from server was with a dto obtained with distribution routine or otherwise (eg. refresh)</param>
    void LoadFromServer(Pelravel.Responder.Core.GatewayClients.Generated.Records.Form dto, bool isFromDistribution = true);

    /// <summary>
    /// Load from conflict data
    /// </summary>
    /// <param name="dto"></param>
    void LoadFromConflict(Pelravel.Responder.Core.GatewayClients.Generated.Records.Form dto);

    /// <summary>
    /// Load from the previously stored form
    /// </summary>
    /// <param name="savedForm"></param>
    void LoadFromStorage(SavedForm savedForm);

    /// <summary>
    /// Returns true if the form state is in pending or error downloading
    /// or there is unsaved state
    /// </summary>
    bool RequiresSave();

    /// <summary>
    /// Returns true if the form state is deleted
    /// </summary>
    bool IsDeleted();

    /// <summary>
    /// Requests save of the underlying saved version
    ///
    /// Returns the status of the save request, Failed on failure
    /// if the form is in pending or error downloading or the saved form
    /// is still in transient state then nothing is saved
    /// </summary>
    Task<SaveResultStatus> SaveAsync();

    /// <summary>
    /// Waits until the form state has been save, note that
    /// if there is a comms failure, this will never return
    /// </summary>
    Task WaitUntilSavedAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Does this form need to be sent to the server
    ///
    /// Note: Only returns true if the saved form is not pending/error/transient
    /// and there are changes/review statuses to be sent
    /// </summary>
    bool RequiresSend(out bool isHighPrioritySend);

    /// <summary>
    /// Requests the form is sent to the server if there is any unsent state
    ///
    /// Returns the status of the send request
    /// The unsent changes will be reset if a form is reset to Draft during send.
    /// </summary>
    Task<SendResultStatus> SendAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Edits the form, setting transient state if needed
    /// Update will only be invoked async if transient state cannot be set
    /// </summary>
    void Edit(Action<IFormUpdateContext> update);

    /// <inheritdoc cref="Edit(Action{IFormUpdateContext})"/>
    void Update(Action<IFormUpdateContext> update);

    /// <summary>
    /// Informs the form that it has been deleted on the server
    /// </summary>
    void DeletedFromServer();

    /// <summary>
    /// Discards changes to this form
    /// </summary>
    void Discard();

    /// <summary>
    /// Informs the form that the conflict has been resolved
    /// </summary>
    void ConflictResolved();

    /// <summary>
    /// Informs the form must be resolved on send
    /// </summary>
    void RequiredForConflictResolution();

    /// <summary>
    /// Forces the form state to be reverted
    /// </summary>
    void ForceTrackingRevertValue();

    /// <summary>
    /// Stops forcing the tracking revert value
    /// </summary>
    void StopForceTrackingRevertValue();

    /// <summary>
    /// Starts transient state on the saved form, without making any local changes
    /// </summary>
    /// <param name="allowSave">Whether allow to save if currently in transient state in case there is a race condition resolution jump out that saves before this gets executed</param>
    void StartTransientState(bool allowSave = true);

    /// <summary>
    /// Ends transient state on the saved form
    /// </summary>
    /// <param name="revert">Whether to revert the changes made in the transient state</param>
    void EndTransientState(bool revert);

    /// <summary>
    /// Fire that the form id has updated
    /// </summary>
    /// <param name="args"></param>
    void FireIdUpdate(IdEventArgs args);

    /// <summary>
    /// Returns true if there are attachments that should be generated
    /// </summary>
    bool HasAttachmentSpec();

    /// <summary>
    /// Fire and forget the attachment generation
    /// </summary>
    void FireAndForgetGenerateAttachments();

    /// <summary>
    /// Returns true if all attachments have been uploaded
    /// </summary>
    bool AreAllAttachmentsUploaded();

    /// <summary>
    /// Sets the serial number for the record
    /// </summary>
    /// <param name="context"></param>
    IssuedSerialNumber SetSerialNumberUnsafe(IFormUpdateContext context);

    /// <summary>
    /// Requests the duplication source info for the given sections, as with <see cref="Duplication.DuplicationProcessor.GenerateDuplicateSectionInfo"/>.
    /// </summary>
    IReadOnlyList<DuplicateSectionInfo> GenerateDuplicationInfo(IReadOnlySet<string> sectionNames);

    /// <summary>
    /// Sets the duplication info of this form, internally to prevent direct sets. As with <see cref="Form.SetDuplicationHeaderFields"/> for services.
    /// </summary>
    /// <param name="duplicateSectionInfo"></param>
    void SetDuplicationInfo(IReadOnlyList<DuplicateSectionInfo> duplicateSectionInfo);
}

/*
 * Extends the public form with the operations the services layer uses to run a form's lifecycle. A
 * form is filled from server data, a conflict response or a saved copy. It is edited through Edit
 * or Update callbacks that receive an IFormUpdateContext, saved locally, and then sent or
 * validated on the server. Sub-objects for metadata, entity workflow, online validation and sync
 * state hang off it. Attachments, serial numbers and duplicated sections are also handled through
 * it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Duplication;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Attachments;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.History;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public interface IFormInternal : IForm,
        IEditableForm, //public, second most derived
        IRootNode, //public: most derived
        IInternalNode,
        IEntityMetadataProvider
    {
        /// <summary>
        /// Listeners receive the IFormUpdateContext of the change that raised this event.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> InternalFormEdited;

        /// <summary>
        /// This is fired whenever a form goes to the server and the server decides that it should be a conflict.
        /// It provides the full DTO we need to get our update.
        /// </summary>
        public event EventHandler<FormSendResponseV3> ConflictResponseReceived;

        /// <summary>
        /// A plain object is exposed so that callers can synchronize on the same instance the form
        /// uses.
        /// </summary>
        object Lock { get; }

        //expose
        IValidationAttachable ValidationAttachable { get; }
        IInternalFormMetaData InternalFormMetaData { get; }
        bool HasPrint { get; }
        /// <summary>
        /// workflow info monitor that changes with the status of entities on this form
        /// </summary>
        IInternalFormEntityWorkflowMonitor InternalFormEntityWorkflowMonitor { get; }
        /// <summary>
        /// Provides the relevant data for the online validation system.
        /// Will be inactive if not configured.
        /// </summary>
        IOnlineValidationManagerInternal InternalOnlineValidationManager { get; }
        /// <summary>
        /// Sync manager that primarily exists to track whether this form is fully synced with the server.
        /// Part of the private API.
        /// </summary>
        IFormSyncManagerInternal InternalSyncManager { get; }

        /// <summary>
        /// Called when this form receives an updates pending notification.
        /// See <see cref="DistSyncPushService.RegisterHandler(string, Messaging.PelravelMessaging.MessageHandlerAsync{Message, ResponseDict})"/>
        /// </summary>
        Core.GatewayClients.Generated.Records.Workflow? NotifyUpdatePending();

        /// <summary>
        /// Called when the attempt to retrieve an update for this form failed.
        /// </summary>
        void ErrorDownloadingUpdate();

        /// <summary>
        /// Accepts null as an expiry, and needs the update context of the change it belongs to.
        /// </summary>
        void SetFormExpiryDateUnsafe(DateTimeOffset? expiry, IFormUpdateContext context);

        /// <summary>
        /// Updates the form from the DTO
        /// </summary>
        /// <param name="dto">The DTO to use</param>
        /// <param name="isFromDistribution">whether it was retrived from server or the server returned it after launching the form</param>
        void LoadFromServer(FormResponse dto, bool isFromDistribution = true);

        /// <summary>
        /// Takes the same FormSendResponseV3 type that ConflictResponseReceived carries, so a
        /// handler of that event can pass the response straight in.
        /// </summary>
        void LoadFromConflict(FormSendResponseV3 dto);

        /// <summary>
        /// Takes the same SavedForm type that IFormSaver writes and that the sync manager's
        /// InitializeFromStorage reads.
        /// </summary>
        void LoadFromStorage(SavedForm savedForm);

        /// <summary>
        /// Takes no cancellation token and reports its outcome as Saved, Deleted, Failed or
        /// Cancelled.
        /// </summary>
        Task<SaveResultStatus> SaveAsync();

        /// <summary>
        /// Has the same signature as the sync manager's WaitUntilSavedAsync.
        /// </summary>
        Task WaitUntilSavedAsync(CancellationToken cancellationToken);

        /// <summary>
        /// One call covers both sending and validating. Either way it returns a SendResultStatus
        /// such as Sent, Conflicted or TooLarge.
        /// </summary>
        Task<SendResultStatus> SendOrValidateAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Edit and Update both take a callback that receives an IFormUpdateContext, which is the
        /// context the Unsafe members and the sync manager's methods require.
        /// </summary>
        void Edit(Action<IFormUpdateContext> update);
        void Update(Action<IFormUpdateContext> update);
        void DeletedFromServer();
        void Discard();

        /// <summary>
        /// Called when the conflict has been resolved
        /// </summary>
        void ConflictResolved();
        /// <summary>
        /// Pairs with ConflictResolved above, and parallels the sync manager's
        /// MarkConflictResolutionRequired, which takes an isRequired flag.
        /// </summary>
        void RequiredForConflictResolution();
        /// <summary>
        /// This pair starts and stops forced tracking of the revert value, matching the sync
        /// manager's BeginForceTrackingRevertValueUnsafe and StopForceTrackingRevertValueUnsafe.
        /// </summary>
        void ForceTrackingRevertValue();
        void StopForceTrackingRevertValue();

        /// <summary>
        /// StartTransientState and EndTransientState bracket a temporary state. allowSave defaults
        /// to true, and the revert flag passed at the end decides whether the form reverts.
        /// </summary>
        void StartTransientState(bool allowSave = true);
        void EndTransientState(bool revert);

        void FireIdUpdate(IdEventArgs args);

        /// <summary>
        /// These mirror IFormAttachments.HasAttachmentSpec and AreAllAttachmentsUploadedUnsafe, but
        /// without the Unsafe suffix.
        /// </summary>
        bool HasAttachmentSpec();
        /// <summary>
        /// Both fire-and-forget methods return void, so callers neither await them nor receive a
        /// result.
        /// </summary>
        void FireAndForgetGenerateAttachments();
        void FireAndForgetRecallRequest(WorkflowUpdateRequest recallRequest);
        bool AreAllAttachmentsUploaded();


        /// <summary>
        /// Needs an update context and returns an IssuedSerialNumber, the same type that
        /// IInternalFormMetaData.UpdateFormStateToIssued takes.
        /// </summary>
        IssuedSerialNumber SetSerialNumberUnsafe(IFormUpdateContext context);
        /// <summary>
        /// Builds a read-only list for the named sections. SetDuplicationInfo accepts that same
        /// list type, so the output of one can be passed to the other.
        /// </summary>
        IReadOnlyList<DuplicateSectionInfo> GenerateDuplicationInfo(IReadOnlySet<string> sectionNames);
        void SetDuplicationInfo(IReadOnlyList<DuplicateSectionInfo> duplicateSectionInfo);
    }
}

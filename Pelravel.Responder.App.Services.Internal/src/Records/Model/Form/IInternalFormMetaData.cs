/*
 * Holds a form's metadata for the services layer: state, creation time, place and address, issue
 * and completion times, sent status and recent history. Values are read through value sources and
 * changed through update methods that take an IFormUpdateContext. It converts itself to a MetaV3
 * DTO together with the form's attachments. It is activated with a context and deactivated without
 * one.
 */
using System;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Attachments;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.History;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public interface IInternalFormMetaData : IFormMetaData
    {
        /// <summary>
        /// This is fired if the sent status changes without a coresponding state change.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> SentStatusChanged;

        /// <summary>
        /// Redeclared with new so that Form is narrowed to IFormInternal and Id is restated on the
        /// internal interface.
        /// </summary>
        new IFormInternal Form { get; }
        new string Id { get; }
        
        // Separate the value source/interface to ensure that the reference is not held onto and the value is not directly mutable.
        IValueSource<string> FormStateValueSource { get; }
        IValueSource<DateTimeOffset?> CreationDateTimeOffsetValueSource { get; }
        IValueSource<GeoCoordinate?> CreationLocationValueSource { get; }
        IValueSource<AddressValue?> CreationAddressValueSource { get; }
        IValueSource<DateTimeOffset?> IssueDateTimeOffsetValueSource { get; }
        IValueSource<DateTimeOffset?> CompleteDateTimeOffsetValueSource { get; }
        /// <summary>
        /// Nullable. UpdateSentStatus and the longer UpdateFormState overload both accept null for
        /// it.
        /// </summary>
        CurrentStateV3SentStatus? SentStatus { get; }
        IFormRecentHistory RecentHistory { get; }
        
        // functions
        MetaV3 ToDto(IFormAttachments attachments);
        void UpdateModified(IFormUpdateContext formUpdateContext);
        void UpdateFormState(ClientFormState state, IFormUpdateContext formUpdateContext);
        /// <summary>
        /// This overload also records a history action and, when given, a sent status. The shorter
        /// overload takes only the state.
        /// </summary>
        void UpdateFormState(ClientFormState state, RecentStatusChangeHistoryAction historyAction,
            IFormUpdateContext formUpdateContext, CurrentStateV3SentStatus? sentStatus = null);
        /// <summary>
        /// Takes the IssuedSerialNumber that IFormInternal.SetSerialNumberUnsafe returns.
        /// </summary>
        void UpdateFormStateToIssued(IFormUpdateContext formUpdateContext, IssuedSerialNumber serialNumber);
        /// <summary>
        /// Unlike UpdateSentStatus, this requires a non-null sent status.
        /// </summary>
        void UpdateFromSubmitRequest(WorkflowUpdateRequestProperties properties, CurrentStateV3SentStatus sentStatus, IFormUpdateContext formUpdateContext);
        void UpdateSentStatus(CurrentStateV3SentStatus? status, IFormUpdateContext formUpdateContext);

        // internal
        void Activate(IFormUpdateContext context);
        void Deactivate();
    }
}

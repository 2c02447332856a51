/*
 * Extends public form metadata with the internal state of one form. It holds value sources for the
 * form's state, creation time, creation location and creation address, issue time and completion
 * time, plus the sent status and recent history. State changes go through the UpdateFormState
 * overloads and related calls, each of which takes the form update context. SentStatusChanged is
 * declared as an internal update event. Activate and Deactivate bracket active use, and the type
 * is disposable.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Attachments;
using Pelravel.Responder.Records.Services.Internal.Model.Form.History;
using Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form
{
    public interface IInternalFormMetaData : IFormMetaData, IDisposable
    {
        IFormInternal Form { get; }
        string Id { get; }

        IValueSource<string> FormStateValueSource { get; }

        IValueSource<DateTimeOffset?> CreationDateTimeOffsetValueSource { get; }

        IValueSource<GeoCoordinate?> CreationLocationValueSource { get; }

        IValueSource<AddressValue?> CreationAddressValueSource { get; }

        IValueSource<DateTimeOffset?> IssueDateTimeOffsetValueSource { get; }

        IValueSource<DateTimeOffset?> CompleteDateTimeOffsetValueSource { get; }

        event InternalUpdateEvent<IFormUpdateContext>? SentStatusChanged;

        CurrentStateSentStatus? SentStatus { get; }

        IFormRecentHistory RecentHistory { get; }

        /// <summary>
        /// Converting to the gateway Meta DTO requires the form's attachments to be passed in.
        /// </summary>
        Meta ToDto(IFormAttachments attachments);

        void UpdateModified(IFormUpdateContext formUpdateContext);

        void UpdateFormState(ClientFormState state, IFormUpdateContext formUpdateContext);

        /// <summary>
        /// This overload also takes a history action and an optional sent status, which defaults to
        /// null.
        /// </summary>
        void UpdateFormState(ClientFormState state, RecentStatusChangeHistoryAction historyAction,
            IFormUpdateContext formUpdateContext, CurrentStateSentStatus? sentStatus = null);

        void UpdateFormStateToIssued(IFormUpdateContext formUpdateContext, IssuedSerialNumber serialNumber);

        void UpdateSentStatus(CurrentStateSentStatus status, IFormUpdateContext formUpdateContext);

        /// <summary>
        /// Activate takes an update context, while Deactivate takes none.
        /// </summary>
        void Activate(IFormUpdateContext context);

        void Deactivate();
    }
}

/*
 * Read-only metadata about a form: its name, client state, read permission, nullable timestamps
 * over its life, the last system that modified it, and workflow status strings. Many values are
 * null for unmodified, pending or unknown forms, so callers check before using them. Two events
 * report changes to permissions and to the last modified time.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System;

namespace Pelravel.Responder.App.Services.Records.Model;

/// <summary>
/// FormState, LastModifiedSystem and both status strings can be missing, so display code needs a
/// fallback for each.
/// </summary>
public interface IFormMetaData
{
    /// <summary>
    /// Carries no payload; listeners re-read HasReadPermissions.
    /// </summary>
    event EventHandler PermissionsChanged;
    /// <summary>
    /// LastModifiedTimestamp is the only timestamp here with its own change event; the others have
    /// none.
    /// </summary>
    event EventHandler LastModifiedTimestampChanged;

    /// <summary>
    /// The local unique form id. For an unsent form it is not the same as <see cref="IWithSyncStateInfo.HistoricId"/>.
    /// </summary>
    string FormName { get; }

    /// <summary>
    /// The client form state, offering a simplified state for display in the user interface
    /// </summary>
    ClientFormState? FormState { get; }

    /// <summary>
    /// Checks the form's read permissions
    /// </summary>
    bool HasReadPermissions { get; }

    /// <summary>
    /// The time and date as a <see cref="DateTimeOffset"/> when the document was created on the
    /// device
    /// </summary>
    DateTimeOffset? CreationDateTimeOffset { get; }

    /// <summary>
    /// The time and date as a <see cref="DateTimeOffset"/> of the last modification of the form.
    /// Should be null on a form of unknown provenance.
    /// </summary>
    DateTimeOffset? LastModifiedTimestamp { get; }

    /// <summary>
    /// The time and date as a <see cref="DateTimeOffset"/> of when the form was completed. Null for a form
    /// that is pending or denied.
    /// </summary>
    DateTimeOffset? CompletedDateTimeOffset { get; }

    /// <summary>
    /// The time and date as a <see cref="DateTimeOffset"/> of when the form was issued. Null for a form
    /// that is pending or denied. This will always be present if the form <see cref="CompletedDateTimeOffset"/>
    /// has a value.
    /// </summary>
    DateTimeOffset? IssuedDateTimeOffset { get; }

    /// <summary>
    /// The time and date as a <see cref="DateTimeOffset"/> of when the form was sent to CCRecords.
    /// This make take the form from Approved to Sent, but only CCRecords indicates the officer
    /// was notified.
    /// </summary>
    DateTimeOffset? SentToCCRecordsTimestamp { get; }

    /// <summary>
    /// The time and date as a <see cref="DateTimeOffset"/> of when the form was acknowledge via
    /// CCRecords workflow endpoint. This is additional to the notification the form will be transfered
    /// back to the provider. This property is never required to be set, and may be null. In CCRecords,
    /// this specifically is used in conjunction with <see cref="SentToCCRecordsTimestamp"/> in such
    /// a way the form would re-transfer even while in the SENT state to the provider's targeted
    /// queues. Until the validation says the form can be transfered, the form will go back and forth
    /// and stay in SENT state.
    /// </summary>
    DateTimeOffset? AcknowledgedTimestamp { get; }

    /// <summary>
    /// The system name last modified the form. Null for checked-out, unmodified forms.
    /// </summary>
    SystemName? LastModifiedSystem { get; }

    /// <summary>
    /// The <see cref="OnPremWorkflowStatusEnum"/> name as a string. This is null for a checked-out,
    /// unmodified form. On a checked-out, unmodified form, use <see cref="IFormInfo.FormStatus"/>.
    /// </summary>
    string OnPremWorkflowStatus { get; }

    /// <summary>
    /// The workflow state title for <see cref="SystemName.CRM"/> displaying.
    /// </summary>
    string CloudWorkflowStateTitle { get; }

    /// <summary>
    /// Takes no arguments and returns a bool. It sits beside the form-level IsOnServer flag on
    /// IFormSyncManager.
    /// </summary>
    bool IsThisVersionOnServer();
}

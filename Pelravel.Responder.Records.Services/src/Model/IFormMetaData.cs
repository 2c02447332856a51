using System;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Model;

/// <summary>
/// Contains the form meta data used by an IForm.
/// </summary>
public interface IFormMetaData
{
    event EventHandler PermissionsChanged;

    string FormName { get; }

    /// <summary>
    /// Not all form categories are supported on the device, and some may show up as "None" category in the form config.
    /// This is mainly determined by a setting in the Configuration.Models assembly, which maps form names to form categories.
    /// </summary>
    string FormCategoryString { get; }

    FormCategory FormCategory { get; }

    ClientFormState? FormState { get; }

    /// <summary>
    /// Determines if the user has read permissions for this form.
    /// </summary>
    bool HasReadPermissions { get; }

    /// <summary>
    /// Comes from the server meta data detailing when the client created the form.
    /// If this is a new form, its date time will be null.
    /// </summary>
    DateTimeOffset? CreationDateTimeOffset { get; }

    /// <summary>
    /// Comes from the server meta data detailing when the form was last modified.
    /// RMSMobile determines if we have a newer version of the form, if this is different to the server meta data
    /// </summary>
    DateTimeOffset? LastModifiedTimestamp { get; }

    DateTimeOffset? CompletedDateTimeOffset { get; }
    DateTimeOffset? IssuedDateTimeOffset { get; }
    DateTimeOffset? SentToCCRecordsTimestamp { get; }
    DateTimeOffset? AcknowledgedTimestamp { get; }
    SystemName? LastModifiedSystem { get; }
    string? OnPremWorkflowStatus { get; }

    event EventHandler LastModifiedTimestampChanged;

    bool IsThisVersionOnServer();
}

public enum ReceiveStatus
{
    Received,
    Receiving,
    Error
}

public enum SaveStatus
{
    New,
    Unsaved,
    Saving,
    Saved,
    Error
}

public enum SendStatus
{
    New,
    Unsent,
    Sending,
    Sent,
    Error,
    TooLarge,
    Conflicted
}

public enum DeleteStatus
{
    Valid,
    MarkedForDeletion,
    DeletedServer,
    Deleted
}

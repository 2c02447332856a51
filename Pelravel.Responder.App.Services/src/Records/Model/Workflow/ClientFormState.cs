/*
 * Lists a form's client-side workflow states, each mapped by EnumMember to an upper-case wire
 * string; for example, Shared is written as "SHARED". Renaming a member keeps the wire format only
 * if its EnumMember value is kept.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow;

public enum ClientFormState
{
    [EnumMember(Value = "UNKNOWN")]
    Unknown,

    [EnumMember(Value = "DRAFT")]
    Draft,

    [EnumMember(Value = "SHARED")]
    Shared,

    [EnumMember(Value = "CANCELLED")]
    Cancelled,

    [EnumMember(Value = "ISSUED")]
    Issued,

    [EnumMember(Value = "COMPLETED")]
    Completed,

    [EnumMember(Value = "CREATED")]
    Created,

    [EnumMember(Value = "EDITING")]
    Editing,

    [EnumMember(Value = "CREATING")]
    Creating,
}

/*
 * The client-side states of a form. Each EnumMember value is the upper-case string a serializer
 * that honours EnumMember uses for that member. Unknown is member 0, so it is the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Records.Services.Model.Workflow;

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
    Creating
}

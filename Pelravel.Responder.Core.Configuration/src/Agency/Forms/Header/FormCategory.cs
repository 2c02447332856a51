/*
 * Form categories with their camelCase wire names. Members take the numbers 0 to 11 in declaration
 * order, so inserting one in the middle shifts the numeric value of every member after it.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

using System.Runtime.Serialization;

public enum FormCategory
{
    [EnumMember(Value = "citation")]
    Citation,

    [EnumMember(Value = "fieldInterview")]
    FieldInterview,

    [EnumMember(Value = "lawIncident")]
    LawIncident,

    [EnumMember(Value = "incidentRecord")]
    IncidentRecord,

    [EnumMember(Value = "arrest")]
    Arrest,

    [EnumMember(Value = "profiling")]
    Profiling,

    [EnumMember(Value = "readOnlyIncidentRecord")]
    ReadOnlyIncidentRecord,

    [EnumMember(Value = "caseReport")]
    CaseReport,

    [EnumMember(Value = "callForService")]
    CallForService,

    [EnumMember(Value = "stopDemographics")]
    StopDemographics,

    /// <summary>
    /// Other and Unknown are separate members, 10 and 11, each with its own wire string.
    /// </summary>
    [EnumMember(Value = "other")]
    Other,

    [EnumMember(Value = "unknown")]
    Unknown
}

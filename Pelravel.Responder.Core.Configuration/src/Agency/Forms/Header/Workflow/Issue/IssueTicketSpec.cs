/*
 * Issue spec for tickets. It can name the print format and the serial number pool a ticket number
 * is drawn from, and either may be null.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue.Serial;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;

/// <summary>
/// The empty primary constructor only forwards IssueType.Ticket to the base, which gives Newtonsoft
/// a parameterless constructor.
/// </summary>
public class IssueTicketSpec(
) : BaseIssueSpec(IssueType.Ticket)
{
    /// <summary>
    /// The Print format object used to generate the Ticket Print
    /// </summary>
    [JsonProperty("print", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
    public FormPrint? Print { get; set; }

    /// <summary>
    /// The ticket/ink number to issue when produced.
    /// </summary>
    [JsonProperty("serialNumber", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
    public FormSerialNumber? SerialNumber { get; set; }
}

/*
 * Workflow issue kinds; this is a separate enum from Forms.Info.IssueType despite the shared name.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;

public enum IssueType {
    [EnumMember(Value = "ticket")]
    Ticket,
    [EnumMember(Value = "victimReceipt")]
    VictimReceipt,
}

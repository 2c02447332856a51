/*
 * Issue specs are chosen from JSON by "type": ticket gives IssueTicketSpec and victimReceipt gives
 * IssueVictimReceiptSpec, the same strings that IssueType uses.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(IssueTicketSpec), "ticket")]
[JsonSubtypes.KnownSubType(typeof(IssueVictimReceiptSpec), "victimReceipt")]
public interface IIssueSpec {
    IssueType Type { get; }
}

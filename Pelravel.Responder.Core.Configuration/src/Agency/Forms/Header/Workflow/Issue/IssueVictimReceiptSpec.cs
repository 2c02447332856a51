/*
 * Issue spec for victim receipts, with no settings beyond its type.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;

public class IssueVictimReceiptSpec : BaseIssueSpec
{
    public IssueVictimReceiptSpec() : base(IssueType.VictimReceipt) { }
}

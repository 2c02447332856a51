/*
 * Tracks victim receipt state and whether a receipt can be issued, raising an event when either
 * changes.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IVictimReceiptWorkflow
{
    event EventHandler? StateChanged;
    event EventHandler? CanIssueChanged;
    VictimReceiptState VictimReceiptState { get; }
    bool CanIssueVictimReceipt { get; }
    void IssueVictimReceipt(IVictimReceiptData victimReceiptData);
}

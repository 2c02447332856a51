/*
 * Reads a workflow's victim receipt state. Both methods tolerate a null workflow or receipt,
 * because the null-conditional chain yields a null state that matches neither check, so they
 * return false. A receipt counts as required while it is not issued, or issued.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Extensions;

public static class IEntityWorkflowExtensions
{
    public static bool RequiresVictimReceipt(this IEntityWorkflow workflow)
    {
        var state = workflow?.VictimReceipt?.VictimReceiptState;
        return state is VictimReceiptState.NotIssued or VictimReceiptState.Issued;
    }

    public static bool IsVictimReceiptUnissued(this IEntityWorkflow workflow)
    {
        var state = workflow?.VictimReceipt?.VictimReceiptState;
        return state == VictimReceiptState.NotIssued;
    }
}

/*
 * Reads a workflow's victim receipt state. Both methods tolerate a null workflow or receipt,
 * because the null-conditional chain yields a null state that matches neither check, so they
 * return false. A receipt counts as required while it is unissued, or issued but still awaiting
 * attestation.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Extensions;

public static class IEntityWorkflowExtensions
{
    public static bool RequiresVictimReceipt(this IEntityWorkflow workflow)
    {
        var state = workflow?.VictimReceipt?.VictimReceiptState;
        return state is VictimReceiptState.Unissued or VictimReceiptState.IssuedAttestationNeeded;
    }

    public static bool IsVictimReceiptUnissued(this IEntityWorkflow workflow)
    {
        var state = workflow?.VictimReceipt?.VictimReceiptState;
        return state == VictimReceiptState.Unissued;
    }
}

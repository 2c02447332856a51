/*
 * Null-tolerant checks on a workflow's victim receipt state; a null workflow or null VictimReceipt
 * makes both return false.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Extensions;

/// <summary>
///     Extension methods for IEntityWorkflow.
/// </summary>
public static class IEntityWorkflowExtensions
{
    /// <summary>
    /// NotRequired and NotRelevant return false; only Unissued or Issued count as requiring a
    /// receipt.
    /// </summary>
    public static bool
        RequiresVictimReceipt(this IEntityWorkflow? workflow) => workflow?.VictimReceipt?.VictimReceiptState is
            VictimReceiptState.Unissued or VictimReceiptState.Issued;

    public static bool
        IsVictimReceiptUnissued(this IEntityWorkflow? workflow) => workflow?.VictimReceipt?.VictimReceiptState == VictimReceiptState.Unissued;
}

/*
 * Receipt states; IEntityWorkflowExtensions treats only Unissued and Issued as requiring a
 * receipt.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public enum VictimReceiptState
{
    Unissued,
    Issued,
    NotRequired,
    NotRelevant
}

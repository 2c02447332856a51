/*
 * Reduces a form's workflow to pending, incomplete or anything else.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Forms;

public enum SimplifiedWorkflowState
{
    Other,
    Pending,
    Incomplete,
}

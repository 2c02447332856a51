/*
 * Enum of three workflow states; Other is zero, so it is the default value.
 */
namespace Pelravel.Responder.Records.ViewModels.Forms
{
    public enum SimplifiedWorkflowState
    {
        Other = 0,
        Pending = 1,
        Incomplete=2
    }
}

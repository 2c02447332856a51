/*
 * Enum of four navigation choices, with None set to zero so it is the default value.
 */
namespace Pelravel.Responder.Records.ViewModels.Forms.Actions
{
    public enum PostExecuteNavigation
    {
        None = 0,
        GoBack = 1,
        GoBackNextEditableSection = 2,
        Exit = 3
    }
}

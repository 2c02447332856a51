/*
 * Holds the shared parameter key string for a dialog tag.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    public static class CommonDialogParameters
    {
        public const string Tag = "DialogTag";
    }
}

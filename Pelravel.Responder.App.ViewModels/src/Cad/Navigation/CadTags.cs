/*
 * Holds the single tag string that marks dispatch dialogs.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Navigation;

public static class CadTags
{
    public const string DialogTag = "CadDialogTag";
}

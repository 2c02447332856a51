/*
 * Names the app-wide navigation region called AboutRegion.
 */
namespace Pelravel.Responder.App.ViewModels.Global.Navigation;

public static class AppRegionNames
{
    public const string AboutRegion = "AboutRegion";
}

/*
 * Well-known region names passed wherever a regionName string is expected; each constant's text
 * equals its own name.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;
public static class MainRegionNames
{
    public const string RootRegion = "RootRegion";
    public const string MainRegion = "MainRegion";
    public const string BottomBarRegion = "BottomBarRegion";
    public const string WizardDialogRegion = "WizardDialogRegion";
}

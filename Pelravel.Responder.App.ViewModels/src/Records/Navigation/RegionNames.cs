/*
 * Names the records workspace region and the region for its item dialogs.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Navigation;

public static class RegionNames
{
    public const string WorkspaceRegion = "WorkspaceRegion";
    public const string WorkspaceItemDialogRegion = "WorkspaceItemDialogRegion";
}

namespace Pelravel.Responder.Records.ViewModels.Navigation
{
    /// <summary>
    /// Collection of region names
    /// </summary>
    public static class RegionNames
    {
        /// <summary>
        /// The workspace region of the main window
        /// </summary>
        public const string WorkspaceRegion = "WorkspaceRegion";
    }
}

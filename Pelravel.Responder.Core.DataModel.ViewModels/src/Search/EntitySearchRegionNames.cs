namespace Pelravel.Responder.Core.DataModel.ViewModels.Search
{
    /// <summary>
    /// Entity Search Region Names
    /// </summary>
    public static class EntitySearchRegionNames
    {
        /// <summary>
        /// Entity Search Region Name
        /// </summary>
        public const string EntitySearchDialogRegionName = "EntitySearchDialogRegion";
    }
}

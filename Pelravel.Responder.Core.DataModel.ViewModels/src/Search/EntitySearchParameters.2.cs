namespace Pelravel.Responder.Core.DataModel.ViewModels.Search
{
    /// <summary>
    /// Entity search dialog parameters
    /// </summary>
    public static class EntitySearchParameters
    {
        /// <summary>
        /// Entity data parameter name
        /// </summary>
        public const string EntityDataParameterName = "EntityData";

        /// <summary>
        /// Entity callback parameter name
        /// </summary>
        public const string EntityCallbackParameterName = "EntityCallback";

        /// <summary>
        /// Entity search parameter name
        /// </summary>
        public const string EntitySearchParameterName = "EntitySearch";

        /// <summary>
        /// Entity barcode data parameter name
        /// </summary>
        public const string EntityBarcodeDataParameterName = "EntityBarcodeData";
    }
}

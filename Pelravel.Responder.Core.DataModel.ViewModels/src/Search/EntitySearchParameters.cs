/*
 * Shared key strings for passing entity data, callbacks, search settings, barcode data and the
 * linked incident key into entity search navigation, plus the region name that hosts the search
 * dialog.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Search;

public static class EntitySearchParameters
{
    public const string EntityDataParameterName = "EntityData";
    public const string EntityCallbackParameterName = "EntityCallback";
    public const string EntitySearchParameterName = "EntitySearch";
    public const string EntityBarcodeDataParameterName = "EntityBarcodeData";
    public const string IsSimpleEntityQueryParameterName = "IsSimpleEntityQuery";
    public const string AssociatedIncidentKeyParameterName = "AssociatedIncidentKey";
}

public static class EntitySearchRegionNames
{
    public const string EntitySearchDialogRegionName = "EntitySearchDialogRegion";
}

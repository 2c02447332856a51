/*
 * Holds the string keys that name the dispatch navigation regions.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Navigation;

public static class CadRegionNames
{
    public const string CadMainRegion = "CadMainRegion";
    public const string CadAddressSearchRegion = "CadAddressSearchRegion";
    public const string CadIncidentDialogRegion = "CadIncidentDialogRegion";
}

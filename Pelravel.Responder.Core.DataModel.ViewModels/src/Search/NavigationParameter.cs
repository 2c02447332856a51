/*
 * The navigation parameter keys that the search steps read, under the strings the entity search
 * and dialog navigation write them with.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Search;

public static class NavigationParameter
{
    public const string EntityData = EntitySearchParameters.EntityDataParameterName;
    public const string EntityCallback = EntitySearchParameters.EntityCallbackParameterName;
    public const string EntitySearch = EntitySearchParameters.EntitySearchParameterName;
    public const string IsSimpleEntityQuery = EntitySearchParameters.IsSimpleEntityQueryParameterName;
    public const string AssociatedIncidentKey = EntitySearchParameters.AssociatedIncidentKeyParameterName;
    public const string DialogTag = Infrastructure.ViewModels.Navigation.CommonDialogParameters.Tag;
    public const string SearchInfo = "SearchInfo";
}

using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Search;

/// <summary>
/// Provides extension methods for SearchType.
/// </summary>
public static class SearchTypeExtensions
{
    /// <summary>
    /// Gets the localized label for the search type.
    /// </summary>
    public static string ToLabel(this SearchType searchType) => searchType switch
    {
        SearchType.Person => Resources.DataModel_EntityPerson,
        SearchType.Vehicle => Resources.DataModel_EntityVehicle,
        SearchType.Property => Resources.DataModel_EntityProperty,
        SearchType.Organization => Resources.DataModel_EntityOrganization,
        _ => "Unknown"
    };
}

using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Search;

/// <summary>Provides extension methods for working with <see cref="SearchType" />.</summary>
public static class SearchTypeExtensions
{
    /// <summary>Converts an <c>SearchType</c> to a label.</summary>
    /// <param name="searchType">The <see cref="SearchType" />.</param>
    public static string ToLabel(this SearchType searchType)
    {
        return searchType switch
        {
            SearchType.Person => Resources.DataModel_EntityPerson,
            SearchType.Vehicle => Resources.DataModel_EntityVehicle,
            SearchType.Property => Resources.DataModel_EntityProperty,
            SearchType.Organization => Resources.DataModel_EntityOrganization,
            _ => "Unknown"
        };
    }
}

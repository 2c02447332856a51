/*
 * Entities a search can target. There are no EnumMember names, values run from 0 to 4, and
 * default(SearchType) is Person.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.Search;

using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Validation.Rules.ResultFilter.RootNodes;

public enum SearchType
{
    Person,

    Vehicle,

    Property,

    Organization,

    Mobile
}

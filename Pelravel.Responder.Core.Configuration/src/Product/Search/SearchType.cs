/*
 * Search categories with no EnumMember strings; Person is 0 and is the default.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.Search;

public enum SearchType {
    Person,
    Vehicle,
    Property,
    Organization,
    Mobile,
    SearchResultsAllSources,
}

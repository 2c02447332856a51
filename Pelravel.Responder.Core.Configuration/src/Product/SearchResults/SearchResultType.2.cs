/*
 * Types of search result with camelCase wire names. Other comes first with value 0, so
 * default(SearchResultType) is Other.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;

using System.Runtime.Serialization;

public enum SearchResultType
{
    [EnumMember(Value = "other")]
    Other,

    [EnumMember(Value = "boat")]
    Boat,

    [EnumMember(Value = "gun")]
    Gun,

    [EnumMember(Value = "organization")]
    Organization,

    [EnumMember(Value = "person")]
    Person,

    [EnumMember(Value = "property")]
    Property,

    [EnumMember(Value = "vehicle")]
    Vehicle
}

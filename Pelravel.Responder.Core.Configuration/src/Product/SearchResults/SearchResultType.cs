/*
 * Categories for search results, with fixed JSON strings; Other comes first, so it is 0 and the
 * default value an unset field holds.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;

public enum SearchResultType {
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
    Vehicle,
}

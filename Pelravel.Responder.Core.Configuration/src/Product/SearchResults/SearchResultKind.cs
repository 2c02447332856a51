/*
 * Result layouts, standard or image, with Standard as the default at 0.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;

public enum SearchResultKind {
    [EnumMember(Value = "standard")]
    Standard,
    [EnumMember(Value = "image")]
    Image,
}

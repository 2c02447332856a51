/*
 * Kinds of search result; Standard is 0, so it is the default.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;

using System.Runtime.Serialization;

public enum SearchResultKind
{
    [EnumMember(Value = "standard")]
    Standard,

    [EnumMember(Value = "image")]
    Image
}

/*
 * Section kinds whose strings match IResultSectionSpec's keys.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section;

using System.Runtime.Serialization;

public enum ResultSectionKindSpec
{
    [EnumMember(Value = "record")]
    Record,
    [EnumMember(Value = "list")]
    List
}

/*
 * Display types for compound summaries; it has one member, "concatenate", with value 0.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;

using Pelravel.Responder.Core.Configuration.Models.Shared;
using System.Runtime.Serialization;

public enum ConcatenateCompoundSearchResultDisplayDisplayType
{
    [EnumMember(Value = "concatenate")]
    Concatenate
}

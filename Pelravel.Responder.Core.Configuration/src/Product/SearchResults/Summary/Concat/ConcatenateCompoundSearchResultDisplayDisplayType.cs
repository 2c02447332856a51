/*
 * Holds the single display type, "concatenate", that a compound summary display can name; it is
 * also the default value.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;

public enum ConcatenateCompoundSearchResultDisplayDisplayType
{
	[EnumMember(Value = "concatenate")] Concatenate
}

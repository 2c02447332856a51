/*
 * Uses the same strings as SearchCategory in reverse order, with Rms being 0 here, so an integer
 * cast between the two enums swaps the categories.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;

public enum SearchDestinationCategory
{
	[EnumMember(Value = "rms")] Rms,
	[EnumMember(Value = "commonQuery")] CommonQuery
}

/*
 * Lists the two search categories by JSON string; CommonQuery is 0 and Rms is 1.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;

public enum SearchCategory
{
	[EnumMember(Value = "commonQuery")] CommonQuery,
	[EnumMember(Value = "rms")] Rms
}

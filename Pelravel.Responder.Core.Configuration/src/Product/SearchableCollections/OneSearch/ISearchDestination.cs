/*
 * Declares a place a search can be sent. It is resolved by its "category" string into either an
 * rms or a commonQuery destination class, each of which carries a Name.
 */
using JsonSubTypes;

using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;

[JsonConverter(typeof(JsonSubtypes), "category")]
[JsonSubtypes.KnownSubType(typeof(RMSSearchDestination), "rms")]
[JsonSubtypes.KnownSubType(typeof(CQSearchDestination), "commonQuery")]
public interface ISearchDestination
{
	SearchDestinationCategory Category { get; }

	string Name { get; }
}

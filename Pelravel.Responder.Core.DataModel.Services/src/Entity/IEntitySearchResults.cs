/*
 * Read-only outcome of one entity search: whether the request could be searched, a total count,
 * the master entity and the list of result items.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntitySearchResults
{
	bool WasSearchableRequest { get; }

	int TotalCount { get; }

	MasterEntity MasterEntity { get; }

	IReadOnlyList<IEntitySearchResult> Results { get; }
}

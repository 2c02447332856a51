/*
 * Groups several entity sources under one master entity, which may be null, and returns them as a
 * read-only list.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntitySourceCollection
{
	MasterEntity? GetMasterEntity();

	IReadOnlyList<IEntitySource> GetEntitySources();
}

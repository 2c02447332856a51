/*
 * Supplies one entity's data and its master entity; either may be null.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntitySource
{
	IEntityData? GetEntityData();

	MasterEntity? GetMasterEntity();
}

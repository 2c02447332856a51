/*
 * Read-only list of entity data items used during form import.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Import;

public interface IEntityDataCollection
{
	IReadOnlyList<IEntityData> EntityData { get; }
}

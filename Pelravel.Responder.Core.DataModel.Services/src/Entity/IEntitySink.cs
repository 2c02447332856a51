/*
 * Receives entity data into a form, either overwriting or keeping existing values, and reports
 * whether it can be edited and what it already holds.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntitySink
{
	string SetEntityData( IEntityData entity );

	string SetEntityDataWithoutOverwrite( IEntityData entity );

	bool ContainsRmsEntity();

	bool ContainsRmsEntity( string id );

	bool IsEditable { get; }
}

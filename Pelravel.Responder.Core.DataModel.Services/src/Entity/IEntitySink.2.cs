/*
 * Accepts IEntityData, with or without overwriting existing values, and reports whether it holds
 * RMS entities.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntitySink
{
    bool IsEditable { get; }
    string? SetEntityData(IEntityData entity);
    string? SetEntityDataWithoutOverwrite(IEntityData entity);
    bool ContainsRmsEntity();
    bool ContainsRmsEntity(string id);
}

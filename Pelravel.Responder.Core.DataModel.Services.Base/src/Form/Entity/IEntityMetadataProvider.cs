/*
 * Implemented by objects that can hand out an entity metadata collection.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IEntityMetadataProvider
{
    IEntityMetadataCollection EntityMetadataCollection { get; }
}

/*
 * An alert on an entity: an id, an optional numeric level and free text.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityAlert
{
    public string Id { get; }
    public double? Level { get; }
    public string AdditionalInformation { get; }
}

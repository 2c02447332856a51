/*
 * Read-only alert carried by an entity search result; every member is nullable.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityAlert
{
    string? Id { get; }
    double? Level { get; }
    string? AdditionalInformation { get; }
}

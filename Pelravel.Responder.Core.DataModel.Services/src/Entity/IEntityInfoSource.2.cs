/*
 * Supplies a possibly null read-only list of EntityInfo entries.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityInfoSource
{
    IReadOnlyList<EntityInfo>? GetEntityInfo();
}

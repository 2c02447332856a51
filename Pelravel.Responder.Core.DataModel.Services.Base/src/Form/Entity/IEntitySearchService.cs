/*
 * Builds a search query from entity data in Try style: check the bool result before using the
 * nullable query.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IEntitySearchService
{
    bool TryCreateQuery(IEntityData entityData, out IEntitySearchQuery? query);
}

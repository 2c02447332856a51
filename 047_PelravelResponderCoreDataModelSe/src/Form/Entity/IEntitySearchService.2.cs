using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IEntitySearchService
{
    bool TryCreateQuery(IEntityData entityData, out IEntitySearchQuery? query);
}

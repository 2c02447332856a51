using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IEntityMetadataCollection
{
    IEntityMetadata GetEntityMetadata(string id);
    void RemoveEntityMetadata(string id, IFormUpdateContext context);
    void SetEntityMetadata(string id, MasterEntity entity, EntityLinkState state, IFormUpdateContext context);

    event InternalUpdateEvent<IFormUpdateContext> InternalUpdated;
}

/*
 * Keeps entity metadata keyed by a string id. Every change goes through an IFormUpdateContext, and
 * InternalUpdated reports changes with that same context type.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IEntityMetadataCollection
{
    IEntityMetadata GetEntityMetadata(string id);
    void RemoveEntityMetadata(string id, IFormUpdateContext context);
    /// <summary>
    /// Stores the master entity and its link state together under the given id.
    /// </summary>
    void SetEntityMetadata(string id, MasterEntity entity, EntityLinkState state, IFormUpdateContext context);
    event InternalUpdateEvent<IFormUpdateContext> InternalUpdated;
}

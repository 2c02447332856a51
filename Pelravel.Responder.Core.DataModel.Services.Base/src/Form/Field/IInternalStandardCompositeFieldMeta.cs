/*
 * Standard composite metadata that adds sealing with two change events, master and central index
 * ids, and handling of entity data and link state.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalStandardCompositeFieldMeta : IInternalCompositeFieldMeta
{
    /// <summary>
    /// There are two sealing events: this one carries the IFormUpdateContext, while IsSealedChanged
    /// is a plain EventHandler without it.
    /// </summary>
    event InternalUpdateEvent<IFormUpdateContext>? InternalIsSealedChanged;
    event EventHandler? IsSealedChanged;
    string? MasterIndexId { get; }
    string? CentralIndexId { get; }
    bool IsSealed { get; }
    void SetEntityData(IEntityData entity, IFormUpdateContext context);
    void RemoveEntityLinkState(IFormUpdateContext context);
    void SetEntityLinkState(EntityLinkState state, IFormUpdateContext context);
    /// <summary>
    /// The result is null-annotated, so a composite with no entity metadata must be handled.
    /// </summary>
    IEntityMetadata? GetEntityMetadata();
}

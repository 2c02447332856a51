/*
 * Meta operations of a composite field: its identifiers, sealed state, default and JSON load and
 * save, and entity data and link state, with most methods taking an update context.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalCompositeFieldMeta
{
    /// <summary>
    /// Two events cover sealing: this context-typed one and IsSealedChanged, a nullable
    /// EventHandler.
    /// </summary>
    event InternalUpdateEvent<IFormUpdateContext> InternalIsSealedChanged;
    event EventHandler? IsSealedChanged;

    string Id { get; }
    string MasterIndexId { get; }
    string CentralIndexId { get; }

    bool IsSealed { get; }

    void InitializeParent(ICompositeField parent);

    void ResetToDefaultValue(IFormUpdateContext context);
    void LoadDefaultValue(IFormUpdateContext context);
    void LoadValues(JToken root, IRecordBinding? binding, IFormUpdateContext context);

    /// <summary>
    /// Unlike loading, saving takes no update context; a null binding is allowed for both.
    /// </summary>
    void SaveValues(JToken root, IRecordBinding? binding, Structure.NodeSaveOptions saveOptions);

    void SetEntityData(IEntityData entity, IFormUpdateContext context);
    void RemoveEntityLinkState(IFormUpdateContext context);
    void SetEntityLinkState(EntityLinkState state, IFormUpdateContext context);

    IEntityMetadata? GetEntityMetadata();
}

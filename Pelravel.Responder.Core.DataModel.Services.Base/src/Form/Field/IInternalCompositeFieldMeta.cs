/*
 * Metadata contract of a composite field. It is given its parent by a call, loads defaults or
 * values from a JSON token through a record binding, saves them back, and can be activated or
 * deactivated.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalCompositeFieldMeta
{
    string Id { get; }
    void InitializeParent(IInternalCompositeField parent);
    void ResetToDefaultValue(IFormUpdateContext context);
    void LoadDefaultValue(IFormUpdateContext context);
    void LoadValues(JToken root, IRecordBinding binding, IFormUpdateContext context);
    /// <summary>
    /// This is the only value operation here without an IFormUpdateContext; its options come from
    /// NodeSaveOptions instead.
    /// </summary>
    void SaveValues(JToken root, IRecordBinding binding, NodeSaveOptions saveOptions);
    void Activate(IFormUpdateContext context);
    void Deactivate(IFormUpdateContext context);
}

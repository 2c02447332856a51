using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

public interface IInternalNode : INode, IInternalNodeCompleteStatus
{
    bool IsActive { get; }
    IInternalRootNode RootNodeInternal { get; }
    IInternalNodeIssues InternalIssues { get; }

    void RegisterWorkflowBinding(WorkflowBindingItem workflowBindingItem, IInternalPrimitiveField field);

    void UnRegisterWorkflowBindings(IDictionary<WorkflowBindingItem, List<IInternalPrimitiveField>> bindings);

    void InitialiseParentAndRoot(IInternalNode? parent, IInternalRootNode root);

    void LoadDefaultValue(IFormUpdateContext context);
    void ResetToDefaultValue(IFormUpdateContext context);

    /// <param name="type">Used to match against members explicit type if it has one</param>
    void LoadValue(JToken root, BindingType type, IFormUpdateContext context);

    /// <param name="type">Used to match against members explicit type if it has one</param>
    void LoadValue(JToken root, BindingType type, NodeLoadOptions nodeLoadOptions, IFormUpdateContext context);

    /// <param name="type">Used to match against members explicit type if it has one</param>
    void SaveValue(JToken root, BindingType type);

    /// <param name="type">Used to match against members explicit type if it has one</param>
    void SaveValue(JToken root, BindingType type, NodeSaveOptions nodeSaveOptions);

    void Activate(IFormUpdateContext context);
    void Deactivate(IFormUpdateContext context);
}

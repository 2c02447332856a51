using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

/// <summary>
/// A composite field that has a data/entity binding. 
/// </summary>
/// <remarks>
/// The child nodes may contain their own bindings alongside our binding, but that doesn't apply to our
/// internal APIs, only the external descendents might do that. So we only handle one binding here.
/// </remarks>
/// <typeparam name="TChildInternal">The internal child type.</typeparam>
/// <typeparam name="TChildExternal">The external child type.</typeparam>
/// <typeparam name="TBinding">The type of the binding on this node.</typeparam>
public abstract class BaseBoundCompositeField<TChildInternal, TChildExternal, TBinding>
    : BaseCompositeField<TChildInternal, TChildExternal>
        where TChildInternal : class, TChildExternal, IInternalNode
        where TChildExternal : INode
        where TBinding : IBinding
{
    /// <inheritdoc />
    public abstract void LoadValue(JToken root, BindingType bindingType, TBinding binding, NodeLoadOptions nodeLoadOptions, IFormUpdateContext context);
    /// <inheritdoc />
    protected abstract void SaveValue(JToken root, BindingType bindingType, TBinding binding, NodeSaveOptions nodeSaveOptions);

    /// <summary>
    /// Construct a BaseBoundCompositeField.
    /// </summary>
    protected BaseBoundCompositeField(ILogger<BaseBoundCompositeField<TChildInternal, TChildExternal, TBinding>> logger,
                                      IFieldContext context,
                                      ICompositeFieldConfig<TBinding> fieldConfig,
                                      DataType dataType)
            : base(logger, context, fieldConfig, dataType)
    {
        DataBinding = fieldConfig.DataBinding;
        EntityBinding = fieldConfig.EntityBinding;
    }

    /// <summary>
    /// Our data binding.
    /// </summary>
    protected TBinding DataBinding { get; }

    /// <summary>
    /// Our entity binding.
    /// </summary>
    protected TBinding EntityBinding { get; }

    /// <inheritdoc />
    public override void LoadValue(JToken root, BindingType bindingType, NodeLoadOptions nodeLoadOptions, IFormUpdateContext context)
    {
        TBinding binding = bindingType.ChooseBinding(DataBinding, EntityBinding);

        // ReSharper disable once UseNullPropagation
        if (binding is not null)
        {
            LoadValue(root, bindingType, binding, nodeLoadOptions, context);
        }
    }

    /// <inheritdoc />
    public override void SaveValue(JToken root, BindingType bindingType, NodeSaveOptions nodeSaveOptions)
    {
        if (IsRetained)
        {
            TBinding binding = bindingType.ChooseBinding(DataBinding, EntityBinding);

            // ReSharper disable once UseNullPropagation
            if (binding is not null)
            {
                SaveValue(root, bindingType, binding, nodeSaveOptions);
            }
        }
    }

    /// <summary>
    /// Drives the <see cref="IInternalNodeCompleteStatus.IsComplete"/> calculation. 
    /// </summary>
    /// <returns>True only if the parent and all children are complete.</returns>
    protected override bool CalculateIsComplete()
    {
        return base.CalculateIsComplete()
               && ChildrenInternal.All(x => x.IsComplete);
    }

    /// <summary>
    /// Drives the <see cref="IInternalNodeCompleteStatus.IsValid"/> calculation. 
    /// </summary>
    /// <returns>True only if the parent and all children are valid.</returns>
    protected override bool CalculateIsValid()
    {
        return base.CalculateIsValid()
               && ChildrenInternal.All(x => x.IsValid);
    }

    /// <summary>
    /// Determines the minimum <see cref="CompletenessStage"/> for this field. This is the "worst" <see cref="CompletenessStage"/>
    /// (i.e. the most restrictive/earliest in the form completeness lifecycle) out of our stage, and the stages of our children.
    /// </summary>
    protected override CompletenessStage CalculateBlockedFor()
    {
        CompletenessStage childStages = ChildrenInternal.Select(x => x.BlockedStages).CombineCompletenessStages();
        CompletenessStage myStages = InternalIssues.BlockedStages();
        return childStages | myStages;
    }
}

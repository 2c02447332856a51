/*
 * Configures a composite field whose title and subtitle are built for a given INode and which may
 * name a master entity.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface ICompositeFieldConfig : IFieldConfig
{
    IDynamicLabel GetTitle(INode node);
    IDynamicLabel GetSubtitle(INode node);
    MasterEntity? MasterEntity { get; }
}

/// <summary>
/// A composite field config with typed data and entity bindings.
/// </summary>
public interface ICompositeFieldConfig<out TBinding> : ICompositeFieldConfig, IFieldConfig<TBinding>
    where TBinding : IBinding
{
}

/*
 * Configures a composite field whose title and subtitle are built for a given INode and which may
 * name a master entity.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface ICompositeFieldConfig : IFieldConfig
{
    IDynamicLabel GetTitle(INode node);
    IDynamicLabel GetSubtitle(INode node);
    MasterEntity? MasterEntity { get; }
}

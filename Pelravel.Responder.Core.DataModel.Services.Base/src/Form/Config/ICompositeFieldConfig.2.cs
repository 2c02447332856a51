/*
 * Configuration for a field made of child fields, whose title and subtitle are computed per node
 * and which is disposable.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface ICompositeFieldConfig : IFieldConfig, IDisposable
{
    IDynamicLabel GetTitle(INode node);
    IDynamicLabel GetSubtitle(INode node);
}

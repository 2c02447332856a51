/*
 * Creates a dynamic form title for a node from an optional title spec, and may return null.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public interface IFormTitleFactory
{
    IDynamicLabel? CreateFormTitle(ITitleSpec? titleSpec, INode node);
}

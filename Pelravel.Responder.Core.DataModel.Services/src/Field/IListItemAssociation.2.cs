/*
 * Exposes one association of a list item as a dynamic label.
 */
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IListItemAssociation
{
    IDynamicLabel Label { get; }
}

/*
 * Optional label for one association shown on a list item.
 */
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IListItemAssociation
{
	IDynamicLabel? Label { get; }
}

/*
 * An association to list items that is told, with the update context, when an associated item is
 * deleted.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalListItemAssociation : IListItemAssociation
{
    void OnAssociatedListItemDeleted(IInternalListFieldItem item, IFormUpdateContext context);
}

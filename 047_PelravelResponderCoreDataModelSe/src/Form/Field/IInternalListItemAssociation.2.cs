using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalListItemAssociation : IListItemAssociation
{
    void OnAssociatedListItemDeleted(IInternalListFieldItem item, IFormUpdateContext context);
}

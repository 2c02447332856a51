/*
 * Internal list field: a composite node that adds items through AddNewItem and has added and
 * removed events typed by the context and the item.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalListField : IListField, IInternalField, IInternalCompositeNode
{
    event InternalUpdateEvent<IFormUpdateContext, IInternalCompositeField>? InternalItemAdded;
    event InternalUpdateEvent<IFormUpdateContext, IInternalCompositeField>? InternalItemRemoved;

    /// <summary>
    /// Returns the item as IInternalListFieldItem, which is itself an IInternalCompositeField, the
    /// type the item events carry.
    /// </summary>
    IInternalListFieldItem AddNewItem(IFormUpdateContext context);
}

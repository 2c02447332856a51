/*
 * Internal list field that is also a composite node; it adds items of an optional item type and
 * raises events when items are added or removed.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalListField : IListField, IInternalField, IInternalCompositeNode
{
    /// <summary>
    /// The itemType argument may be omitted and then defaults to null, just as with
    /// IListFieldConfig.CreateItemConfig.
    /// </summary>
    IInternalListFieldItem AddNewItem(IFormUpdateContext context, IListFieldItemType? itemType = default);
    /// <summary>
    /// Handlers receive the item typed as IInternalCompositeField, together with the update
    /// context.
    /// </summary>
    event InternalUpdateEvent<IFormUpdateContext, IInternalCompositeField> InternalItemAdded;
    event InternalUpdateEvent<IFormUpdateContext, IInternalCompositeField> InternalItemRemoved;
}

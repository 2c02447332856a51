/*
 * Internal list item: a composite field that can be refreshed from a JSON token, told of its
 * removal, made to track associations and given entity data.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalListFieldItem : IListFieldItem, IInternalCompositeField
{
    void UpdateFromToken(IFormUpdateContext context, JToken token, BindingType bindingType, NodeLoadOptions nodeLoadOptions);
    void OnRemoved(IFormUpdateContext context);
    /// <summary>
    /// Pairs with UnRegisterAssociation; each association is an IInternalListItemAssociation, whose
    /// OnAssociatedListItemDeleted takes an item of this type.
    /// </summary>
    void RegisterAssociation(IInternalListItemAssociation field);
    void UnRegisterAssociation(IInternalListItemAssociation field);
    /// <summary>
    /// Takes the context first and returns a string, unlike
    /// IInternalStandardCompositeFieldMeta.SetEntityData, which takes it last and returns nothing.
    /// </summary>
    string SetEntityData(IFormUpdateContext context, IEntityData entity);
}

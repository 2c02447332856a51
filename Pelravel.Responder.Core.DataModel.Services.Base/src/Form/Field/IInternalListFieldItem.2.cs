/*
 * Internal view of one list item: a composite field and entity source that updates from a JSON
 * token, is told when it is removed, tracks associations and takes entity data.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalListFieldItem : IListFieldItem, IInternalCompositeField, IEntitySource
{
    void UpdateFromToken(IFormUpdateContext context, JToken token, BindingType bindingType, NodeLoadOptions nodeLoadOptions);
    void OnRemoved(IFormUpdateContext context);

    void RegisterAssociation(IInternalListItemAssociation field);
    void UnRegisterAssociation(IInternalListItemAssociation field);

    /// <summary>
    /// Takes the context first and returns a string, the reverse parameter order of
    /// IInternalCompositeFieldMeta.SetEntityData.
    /// </summary>
    string SetEntityData(IFormUpdateContext context, IEntityData entity);
}

/*
 * Configuration for a list field bound through an IListBinding. It supplies a label for items and
 * creates the configuration for an item, and may name a master entity and a behaviour on the list
 * field for the at-least-one-item rule.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IListFieldConfig : ICompositeFieldConfig<IListBinding>
{
    IDynamicLabel ItemLabel { get; }
    IListItemFieldConfig CreateItemConfig();
    MasterEntity? MasterEntity { get; }
    IBehaviour<IInternalListField>? AtLeastOneListItemBehaviour { get; }
}

/*
 * Configures a list field: it produces item configs on demand and holds the list-level behaviour
 * and the item types.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

/// <summary>
/// Configuration for an IField
/// </summary>
public interface IListFieldConfig : ICompositeFieldConfig<IListBinding>
{
    /// <summary>
    /// The new modifier hides a same-named inherited member, so calls made through IListFieldConfig
    /// reach this declaration.
    /// </summary>
    new IDynamicLabel ItemLabel { get; }

    /// <summary>
    /// The type argument may be omitted, in which case it defaults to null.
    /// </summary>
    IListItemFieldConfig CreateItemConfig(IListFieldItemType type = null);
    IBehaviour<IInternalListField> AtLeastOneListItemBehaviour { get; }
    IListFieldItemTypes ItemTypes { get; }
}

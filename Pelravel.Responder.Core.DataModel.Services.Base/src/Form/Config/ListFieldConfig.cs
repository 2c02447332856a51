/*
 * Configures a list field as a composite field that has its own item label, list bindings,
 * item-type catalogue and item-config factory. CreateItemConfig passes the requested item type, or
 * null, straight to that factory. The item type choices sit behind a Lazy, so the list is built
 * only on first access.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public class ListFieldConfig :
	CompositeFieldConfig,
	IListFieldConfig
{
	public IDynamicLabel? ItemLabel { get; set; }

	public string? StaticItemLabel { set => ItemLabel = new StaticDynamicLabel(value); }

	public IListBinding? DataBinding { get; set; }
	public IListBinding? EntityBinding { get; set; }

	public Func<IListFieldItemType?, IListItemFieldConfig> ItemConfigFactory { get; set; }
	/// <summary>
	/// ItemConfigFactory has no default value, so it must be assigned before this method is called.
	/// </summary>
	public IListItemFieldConfig CreateItemConfig(IListFieldItemType? itemType = null) => ItemConfigFactory.Invoke(itemType);

	public IBehaviour<IInternalListField>? AtLeastOneListItemBehaviour { get; set; }
	public IListFieldItemTypes ItemTypes { get; set; }

	public override void Dispose()
	{
		base.Dispose();
		ItemLabel?.Dispose();
		AtLeastOneListItemBehaviour?.Dispose();
	}
}

public class ListFieldCreationChoices : IListFieldItemTypes
{
	public Lazy<IReadOnlyList<IListFieldItemType>>? Types { get; set; }
}

public class ListFieldCreationChoice : IListFieldItemType
{
	public required string Id { get; init; }
	public required string Label { get; init; }
}
